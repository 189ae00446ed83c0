/*
 * Reads, inserts or updates, and deletes FUNILAREADENEGOCIO rows with hand-written SQL rather than
 * the AbstractDAO helpers. GetListFunilAreaDeNegocio joins each row to its AREADENEGOCIO so the
 * description comes along. Salvar chooses between an INSERT and an UPDATE from the operacao
 * string. Excluir deletes every row whose chosen column matches one of the given values.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class FunilAreaDeNegocioDAO : AbstractDAO<FunilAreaDeNegocio>
    {
        public FunilAreaDeNegocioDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// A value of -1 on either parameter means no filter. When both are set, the
        /// IDFunilAreaDeNegocio clause replaces the funil clause, so at most one condition is
        /// applied. For example, (5, -1) gives " WHERE FA.IDOPORTUNIDADE_FUNIL = 5", while (5, 8)
        /// gives " WHERE FA.IDFUNILAREADENEGOCIO = 8".
        /// </summary>
        public List<FunilAreaDeNegocio> GetListFunilAreaDeNegocio(long iDFunil = -1, long IDFunilAreaDeNegocio = -1)
        {
            string where = "";
            if (iDFunil != -1)
            {
                where = string.Format(" WHERE FA.IDOPORTUNIDADE_FUNIL = {0}", iDFunil);
            }
            if (IDFunilAreaDeNegocio != -1)
            {
                where = string.Format(" WHERE FA.IDFUNILAREADENEGOCIO = {0}", IDFunilAreaDeNegocio);
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The INNER JOIN drops rows whose IDAREADENEGOCIO has no AREADENEGOCIO row; the
                // joined description is aliased AREADENEGOCIO_DESCRICAO.
                oSQL.SQL = @"SELECT
                                    FA.IDFUNILAREADENEGOCIO,
                                    FA.IDOPORTUNIDADE_FUNIL,
                                    FA.CODIGO, 
                                    AN.DESCRICAO AS AREADENEGOCIO_DESCRICAO, 
                                    FA.INICIOVIGENCIA, 
                                    FA.FIMVIGENCIA, 
                                    FA.IDAREADENEGOCIO
                            FROM FUNILAREADENEGOCIO FA 
                            INNER JOIN AREADENEGOCIO AN ON FA.IDAREADENEGOCIO = AN.IDAREADENEGOCIO ";
                oSQL.SQL += where;
                return oSQL.Open<FunilAreaDeNegocio>();
            }
        }

        /// <summary>
        /// Returns true only when ExecSQL reports exactly one affected row, so an UPDATE for a key
        /// with no row returns false.
        /// </summary>
        public bool Salvar(FunilAreaDeNegocio funilAreaDeNegocio, string operacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the exact string "INSERT" inserts; any other value, including null or
                // lowercase "insert", runs the UPDATE.
                if (operacao == "INSERT")
                {
                    oSQL.SQL = @"
                            INSERT INTO FUNILAREADENEGOCIO 
                            (
                                IDFUNILAREADENEGOCIO, 
                                IDOPORTUNIDADE_FUNIL, 
                                IDAREADENEGOCIO, 
                                CODIGO, 
                                INICIOVIGENCIA, 
                                FIMVIGENCIA 

                            )

                            VALUES
                            (
                                @IDFUNILAREADENEGOCIO, 
                                @IDOPORTUNIDADE_FUNIL, 
                                @IDAREADENEGOCIO, 
                                @CODIGO, 
                                @INICIOVIGENCIA, 
                                @FIMVIGENCIA 

                            )";

                    // The key is taken from the object as the caller set it; nothing here
                    // generates it.
                    oSQL.ParamByName["IDFUNILAREADENEGOCIO"] = funilAreaDeNegocio.IDFunilAreaDeNegocio;
                    oSQL.ParamByName["IDOPORTUNIDADE_FUNIL"] = funilAreaDeNegocio.IDOportunidade_Funil;
                    oSQL.ParamByName["IDAREADENEGOCIO"] = funilAreaDeNegocio.IDAreaDeNegocio;
                    oSQL.ParamByName["CODIGO"] = funilAreaDeNegocio.Codigo;
                    oSQL.ParamByName["INICIOVIGENCIA"] = funilAreaDeNegocio.InicioVigencia;
                    oSQL.ParamByName["FIMVIGENCIA"] = funilAreaDeNegocio.FimVigencia;

                    return oSQL.ExecSQL() == 1;
                }
                else
                {
                    oSQL.SQL = @"
                            UPDATE FUNILAREADENEGOCIO SET 
                                IDOPORTUNIDADE_FUNIL = @IDOPORTUNIDADE_FUNIL, 
                                IDAREADENEGOCIO = @IDAREADENEGOCIO, 
                                CODIGO = @CODIGO,
                                INICIOVIGENCIA = @INICIOVIGENCIA, 
                                FIMVIGENCIA = @FIMVIGENCIA
                                    WHERE IDFUNILAREADENEGOCIO = @IDFUNILAREADENEGOCIO";

                    oSQL.ParamByName["IDFUNILAREADENEGOCIO"] = funilAreaDeNegocio.IDFunilAreaDeNegocio;
                    oSQL.ParamByName["IDOPORTUNIDADE_FUNIL"] = funilAreaDeNegocio.IDOportunidade_Funil;
                    oSQL.ParamByName["IDAREADENEGOCIO"] = funilAreaDeNegocio.IDAreaDeNegocio;
                    oSQL.ParamByName["CODIGO"] = funilAreaDeNegocio.Codigo;
                    oSQL.ParamByName["INICIOVIGENCIA"] = funilAreaDeNegocio.InicioVigencia;
                    oSQL.ParamByName["FIMVIGENCIA"] = funilAreaDeNegocio.FimVigencia;

                    return oSQL.ExecSQL() == 1;
                }
            }
        }

        /// <summary>
        /// campo names the column compared against the IDs and is concatenated into the SQL. It is
        /// accepted only when non-empty and made solely of letters, digits and underscores;
        /// otherwise the method returns without deleting anything.
        /// </summary>
        public void Excluir(List<string> IdsFunilAreaDeNegocioRemover, string campo = "IDFUNILAREADENEGOCIO")
        {
            if (string.IsNullOrEmpty(campo) || !campo.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                return;
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string IDs = "";
                int indice = 0;
                // One placeholder is built per ID. For two IDs this produces ", @IDSREMOVER0,
                // @IDSREMOVER1", giving "... IN (-1, @IDSREMOVER0, @IDSREMOVER1)".
                foreach (var item in IdsFunilAreaDeNegocioRemover)
                {
                    IDs += ", @IDSREMOVER" + indice++;
                }

                // The leading -1 keeps the IN list syntactically valid when no IDs are given; in
                // that case only rows whose column equals -1 match.
                oSQL.SQL = @"DELETE FROM FUNILAREADENEGOCIO WHERE " + campo + " IN (-1" + IDs + ")";
                // The counter is reset so the second loop binds values to the same names the first
                // loop generated, in the same order.
                indice = 0;
                foreach (var item in IdsFunilAreaDeNegocioRemover)
                {
                    oSQL.ParamByName["IDSREMOVER" + indice++] = item;
                }
                oSQL.ExecSQL();
            }
        }
    }
}
