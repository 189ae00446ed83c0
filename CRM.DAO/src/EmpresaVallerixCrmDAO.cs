/*
 * Reads and writes the rows that link a company to its code in the external system. Saving,
 * removal, lookup by id and the existence check hand off to the generic AbstractDAO helpers. Three
 * hand-written queries fetch links by external code, by user and by company. Each query method
 * opens its own SQL query object on the DAO's TransactionDB inside a using block, binds named
 * parameters and maps the rows with Open or OpenFirstOrDefault.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for EmpresaCrmVallerix, stored in table EMPRESACRMVISTRA. Each row links a
    /// company (IDEMPRESA, matched to EMPRESA.IDPARCEIRO) to its code in the external system.
    /// </summary>
    public class EmpresaVallerixCrmDAO : AbstractDAO<EmpresaCrmVallerix>
    {
        /// <summary>
        /// Both arguments default to null and go unchanged to AbstractDAO, which holds the
        /// TransactionDB that every query in this class opens on.
        /// </summary>
        public EmpresaVallerixCrmDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(EmpresaCrmVallerix EmpresaCrmVallerix)
        {
            SaveChanges(EmpresaCrmVallerix);
        }

        public EmpresaCrmVallerix Get(long IDEmpresaCrmVallerix)
        {
            return GetGeneric(IDEmpresaCrmVallerix);
        }
        public async System.Threading.Tasks.Task<EmpresaCrmVallerix> GetAsync(long IDEmpresaCrmVallerix)
        {
            return await GetGenericAsync(IDEmpresaCrmVallerix);
        }

        public List<EmpresaCrmVallerix> GetPorCodigoVallerix(string CodigoVallerix)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The inner joins to EMPRESA and PARCEIRO add the partner's description and code
                // under the aliases DESCRICAOEMPRESACRM and CODIGOEMPRESACRM. They also drop any
                // link whose company or partner row is absent. A NULL ATIVO comes back as 0, and
                // inactive links are not filtered out. The result is a list because nothing here
                // stops several rows from sharing one code.
                oSQL.SQL = "SELECT ECV.IDEMPRESACRMVISTRA,\t                                \r\n" +
                                 " ECV.IDEMPRESA,\r\n" +
                                 " ECV.CODIGOVISTRA,\r\n" +
                                 " COALESCE(ECV.ATIVO, 0) AS ATIVO,\r\n" +
                                 " ECV.DATAHORACADASTRO,\r\n" +
                                 " P.DESCRICAO AS DESCRICAOEMPRESACRM,\r\n" +
                                 " P.CODIGO AS CODIGOEMPRESACRM\r\n" +
                               " FROM \r\n" +
                                    " EMPRESACRMVISTRA ECV\r\n" +
                                     " INNER JOIN EMPRESA E ON E.IDPARCEIRO = ECV.IDEMPRESA\r\n" +
                                     " INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                              " WHERE CODIGOVISTRA = @CODIGOVISTRA ";

                oSQL.ParamByName["CODIGOVISTRA"] = CodigoVallerix;
                return oSQL.Open<EmpresaCrmVallerix>();
            }

        }

        public List<EmpresaCrmVallerix> GetPorUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Goes from the user through USUARIOEMPRESA to the linked companies and keeps only
                // rows where both the link and the partner are active, with NULL counting as
                // inactive. DISTINCT collapses the repeated rows that several matching
                // USUARIOEMPRESA rows for one company would produce.
                oSQL.SQL = "SELECT DISTINCT ECV.IDEMPRESACRMVISTRA,\t                                \r\n" +
                                 " ECV.IDEMPRESA,\r\n" +
                                 " ECV.CODIGOVISTRA,\r\n" +
                                 " COALESCE(ECV.ATIVO, 0) AS ATIVO,\r\n" +
                                 " ECV.DATAHORACADASTRO,\r\n" +
                                 " P.DESCRICAO AS DESCRICAOEMPRESACRM,\r\n" +
                                 " P.CODIGO AS CODIGOEMPRESACRM, P.IDPARCEIRO\r\n" +
                               " FROM \r\n" +
                                    " EMPRESACRMVISTRA ECV\r\n" +
                                     " INNER JOIN EMPRESA E ON E.IDPARCEIRO = ECV.IDEMPRESA\r\n" +
                                     " INNER JOIN USUARIOEMPRESA UE ON UE.IDPARCEIRO = E.IDPARCEIRO\r\n" +
                                     " INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                " WHERE UE.IDUSUARIO = @CODIGOVISTRA AND COALESCE(ECV.ATIVO, 0) = 1 AND COALESCE(P.ATIVO, 0) = 1";

                // The user id is bound to the parameter named CODIGOVISTRA, and the WHERE clause
                // compares that parameter with UE.IDUSUARIO.
                oSQL.ParamByName["CODIGOVISTRA"] = IDUsuario;
                return oSQL.Open<EmpresaCrmVallerix>();
            }
        }

        public EmpresaCrmVallerix GetPorEmpresa(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Selects only the link table's own persisted columns under the ECV prefix. The
                // EMPRESA join only requires the company row to exist. OpenFirstOrDefault returns
                // the first link found, or the type's default when the company has no link.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("ECV") + "\r\n" +
                               " FROM \r\n" +
                                    " EMPRESACRMVISTRA ECV\r\n" +
                                     " INNER JOIN EMPRESA E ON E.IDPARCEIRO = ECV.IDEMPRESA\r\n" +
                                " WHERE ECV.IDEMPRESA = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<EmpresaCrmVallerix>();
            }
        }

        public void Excluir(long IDEmpresaCrmVallerix)
        {
            Remove(IDEmpresaCrmVallerix);
        }
        public bool GetExists(long IDEmpresaCrmVallerix)
        {
            // A new entity with only the id set is passed, because the generic check takes an
            // entity rather than an id.
            return GetGenericExists(new EmpresaCrmVallerix() { IDEmpresaCrmVallerix = IDEmpresaCrmVallerix });
        }

    }
}
