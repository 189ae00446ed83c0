/*
 * Reads Empresa records joined to their PARCEIRO row, so each result also carries the partner's
 * description and code; companies are looked up by partner id, branch id, user, a list of ids or a
 * name fragment. Get and GetAsync share PreparaSQLGet, so the sync and async paths run identical
 * SQL. Every method opens its own ISQLQuery over the DAO's TransactionDB and disposes it after
 * reading. GetStringPersistableAttributes("E") supplies the EMPRESA column list under alias E.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cEmpresa = CRM.Entidades.entidades.Empresa;
using cGenerica = CRM.Entidades.entidades.EntidadeGenerica;

namespace CRM.DAO.dao
{
    public class EmpresaDAO : AbstractDAO<cEmpresa>
    {
        #region sets
        public EmpresaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion
        #region gets
        /// <summary>
        /// Returns the first company whose IDPARCEIRO matches, as read by OpenFirstOrDefault.
        /// </summary>
        public cEmpresa Get(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDParceiro, oSQL);
                return oSQL.OpenFirstOrDefault<cEmpresa>();
            }
        }

        public List<cEmpresa> GetListByListIDParceiro(List<long> ListIDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDParceiro(ListIDParceiro, oSQL);
                return oSQL.Open<cEmpresa>();
            }
        }

        public async Task<cEmpresa> GetAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDParceiro, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<cEmpresa>(false);
            }
        }

        /// <summary>
        /// Picks the alphabetically first company name the user is linked to through
        /// USUARIOEMPRESA; for example, a user tied to companies named "Beta" and "Alfa" gets
        /// "Alfa". The name travels in the generic entity's VALORSTRING column, and the ?. yields
        /// null when OpenFirstOrDefault gives no entity.
        /// </summary>
        public string GetEmpresaNomePorIdUsuario(long IdUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT P.NOME AS VALORSTRING
                                                 FROM GRUPOEMPRESARIAL GE
                                                INNER JOIN EMPRESA E USING(IDGRUPOEMPRESARIAL)
                                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                                                INNER JOIN USUARIOEMPRESA UE ON UE.IDPARCEIRO = P.IDPARCEIRO
                                                WHERE UE.IDUSUARIO = @IDUSUARIO
                                                ORDER BY P.NOME ASC LIMIT 1";
                oSQL.ParamByName["IDUSUARIO"] = IdUsuario;
                return oSQL.OpenFirstOrDefault<cGenerica>()?.ValorString;
            }
        }

        public List<cEmpresa> GetListaEmpresas(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("E")}, P.DESCRICAO AS DESCRICAOPARCEIRO, P.CODIGO AS CODIGOPARCEIRO
                              FROM EMPRESA E INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO WHERE P.DESCRICAO ILIKE '%' || @Q || '%'";
                // A null q becomes an empty string, which turns the pattern into '%%' and matches
                // every non-null description; ILIKE already ignores case.
                oSQL.ParamByName["Q"] = q ?? string.Empty;
                return oSQL.Open<cEmpresa>();
            }
        }

        /// <summary>
        /// Unlike GetListaEmpresas, q must not be null here, because ToUpper is called on it.
        /// Results are limited to partners with ATIVO = 1 and also carry the business group
        /// description.
        /// </summary>
        public List<cEmpresa> GetListaEmpresasAtivas(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
                              {GetStringPersistableAttributes("E")},
                              P.DESCRICAO AS DESCRICAOPARCEIRO,
                              G.DESCRICAO AS DESCRICAOGRUPOEMPRESARIAL,
                              P.CODIGO AS CODIGOPARCEIRO
                                FROM EMPRESA E 
                                INNER JOIN GRUPOEMPRESARIAL G ON (E.IDGRUPOEMPRESARIAL = G.IDGRUPOEMPRESARIAL)
                                INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO 
                                WHERE UPPER(P.DESCRICAO) ILIKE '%' || @Q || '%' AND P.ATIVO = 1";
                oSQL.ParamByName["Q"] = q.ToUpper();
                return oSQL.Open<cEmpresa>();
            }
        }

        private void PreparaSQLGet(long IDParceiro, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("E")}, P.DESCRICAO AS DESCRICAOPARCEIRO, P.CODIGO AS CODIGOPARCEIRO
                              FROM EMPRESA E INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO
                              WHERE E.IDPARCEIRO = @IDPARCEIRO";
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }

        /// <summary>
        /// The ids are written into the IN list as digits and no parameter is bound: [3, 7] gives
        /// IN(3,7). The list must hold at least one id, or IN() is left with nothing to compare.
        /// </summary>
        private void PreparaSQLGetListByListIDParceiro(List<long> ListIDParceiro, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("E")}, 
                               P.DESCRICAO AS DESCRICAOPARCEIRO, 
                               P.CODIGO AS CODIGOPARCEIRO
                              FROM EMPRESA E 
                               INNER JOIN PARCEIRO P ON E.IDPARCEIRO = P.IDPARCEIRO
                              WHERE E.IDPARCEIRO IN({string.Join(",", ListIDParceiro)})";
        }

        /// <summary>
        /// Finds the company whose partner owns the given FILIAL row. Open reads every row and
        /// FirstOrDefault keeps the first, giving null when no branch matches.
        /// </summary>
        public cEmpresa GetEmpresaPorIDFilial(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")},
                                                P.DESCRICAO AS DESCRICAOPARCEIRO,
                                                P.CODIGO AS CODIGOPARCEIRO
                                                 FROM EMPRESA E
                                                INNER JOIN FILIAL F on F.IDPARCEIRO = E.IDPARCEIRO
                                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                                                WHERE F.IDFILIAL = @IDFILIAL
";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return oSQL.Open<cEmpresa>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Same lookup for several branches at once. DISTINCT returns a company only once even when
        /// several of the listed branches belong to it, and the list must hold at least one id.
        /// </summary>
        public List<cEmpresa> GetListByListIDFilial(List<long> ListIDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")},
                                 P.DESCRICAO AS DESCRICAOPARCEIRO,
                                 P.CODIGO AS CODIGOPARCEIRO
                                FROM EMPRESA E
                                 INNER JOIN FILIAL F on F.IDPARCEIRO = E.IDPARCEIRO
                                 INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                                WHERE F.IDFILIAL IN({string.Join(",", ListIDFilial)})";
                return oSQL.Open<cEmpresa>();
            }
        }

        public cEmpresa GetLogoEmpresa(long IDEmpresa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The id is formatted into the text as digits and no parameter is bound. The USING
                // join keeps only companies whose IDGRUPOEMPRESARIAL exists in GRUPOEMPRESARIAL,
                // and LIMIT 1 caps the result at a single company.
                oSQL.SQL = string.Format(@"SELECT DISTINCT {0},
                                                P.DESCRICAO AS DESCRICAOPARCEIRO,
                                                P.CODIGO AS CODIGOPARCEIRO
                                                 FROM GRUPOEMPRESARIAL GE
                                                INNER JOIN EMPRESA E USING(IDGRUPOEMPRESARIAL)
                                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                                                WHERE E.IDPARCEIRO = {1}
                                                LIMIT 1", GetStringPersistableAttributes("E"), IDEmpresa);
                return oSQL.OpenFirstOrDefault<cEmpresa>();
            }
        }
        #endregion
    }
}
