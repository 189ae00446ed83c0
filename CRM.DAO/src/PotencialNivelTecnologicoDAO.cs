/*
 * Queries POTENCIALNIVELTECNOLOGICO for demonstration-field records of the current business group,
 * optionally narrowed by safra and by a name or safra-description search. It also reads the single
 * VALOR of a safra and nível in the current branch, and lists the PACOTEINSUMOS in force under a
 * record. The listing comes in a synchronous form and an async form with identical SQL, so any
 * change to one must be mirrored in the other.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PotencialNivelTecnologicoDAO : AbstractDAO<Potencialniveltecnologico>
    {
        public PotencialNivelTecnologicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// A null IDSafra or -1 leaves strIDSafra null, and concatenating null adds nothing, so
        /// every safra is included. When a safra ID is given, rows without a safra drop out,
        /// because S.IDSAFRA is null for them. Nome must not be null, because ToUpper is called on
        /// it.
        /// </summary>
        public List<Potencialniveltecnologico> GetListPorSafraParaCampoDemonstrativo(long? IDSafra, string Nome = "")
        {
            string strIDSafra = null;

            if (IDSafra.HasValue && IDSafra.Value != -1)
            {
                strIDSafra = $" AND S.IDSAFRA = {IDSafra} ";
            }
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The LEFT JOIN keeps rows that have no safra. For those rows UPPER(S.DESCRICAO)
                // is null, so they can match only through PNT.NOME. Results are sorted by name in
                // descending order.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PNT") + @"
                                FROM POTENCIALNIVELTECNOLOGICO PNT 
	                           INNER JOIN NIVELTECNOLOGICO NT ON PNT.IDNIVELTECNOLOGICO = NT.IDNIVELTECNOLOGICO
	                            LEFT JOIN SAFRA S ON PNT.IDSAFRA = S.IDSAFRA
                               WHERE PNT.CAMPODEMONSTRATIVO = 1
                                 AND NT.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     " + strIDSafra + @"
                                 AND (UPPER(PNT.NOME) LIKE @NOME OR UPPER(S.DESCRICAO) LIKE @NOME)
                               ORDER BY PNT.NOME DESC ";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["NOME"] = "%" + Nome.ToUpper() + "%";

                return oSQL.Open<Potencialniveltecnologico>();
            }
        }

        /// <summary>
        /// Returns VALOR for one safra and nível in the current branch. The query has no ORDER BY,
        /// so if several rows match, the database decides which one comes first.
        /// </summary>
        public async Task<decimal> GetValorPorSafraeNivelTecnologico(long IDSafra, long IDNivelTecnologico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT VALOR FROM POTENCIALNIVELTECNOLOGICO WHERE IDSAFRA = {IDSafra} AND IDNIVELTECNOLOGICO = {IDNivelTecnologico} AND IDFILIAL = {Contexto.Instance.IDFilial} ";

                return await oSQL.OpenFirstOrDefaultAsync<decimal>(false);
            }
        }

        /// <summary>
        /// Async twin of GetListPorSafraParaCampoDemonstrativo, with the same SQL and the same
        /// rules for IDSafra and Nome.
        /// </summary>
        public async Task<List<Potencialniveltecnologico>> GetListPorSafraParaCampoDemonstrativoAsync(long? IDSafra, string Nome = "")
        {
            string strIDSafra = null;

            if (IDSafra.HasValue && IDSafra.Value != -1)
            {
                strIDSafra = $" AND S.IDSAFRA = {IDSafra} ";
            }
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PNT") + @"
                                FROM POTENCIALNIVELTECNOLOGICO PNT 
	                           INNER JOIN NIVELTECNOLOGICO NT ON PNT.IDNIVELTECNOLOGICO = NT.IDNIVELTECNOLOGICO
	                            LEFT JOIN SAFRA S ON PNT.IDSAFRA = S.IDSAFRA
                               WHERE PNT.CAMPODEMONSTRATIVO = 1
                                 AND NT.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     " + strIDSafra + @"
                                 AND (UPPER(PNT.NOME) LIKE @NOME OR UPPER(S.DESCRICAO) LIKE @NOME)
                               ORDER BY PNT.NOME DESC ";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["NOME"] = "%" + Nome.ToUpper() + "%";

                return await oSQL.OpenAsync<Potencialniveltecnologico>(false);
            }
        }

        /// <summary>
        /// Lists the PACOTEINSUMOS of a record that are in force today, with a null start or end
        /// date treated as open.
        /// </summary>
        public List<Pacoteinsumos> GetInsumos(long IDPotencialNivelTecnologico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // A separate PacoteInsumosDAO is created only to produce that entity's column list
                // with the PI alias. The query itself still runs on this DAO's TransactionDB.
                PacoteInsumosDAO pacoteInsumosDAO = new PacoteInsumosDAO();
                oSQL.SQL = @"SELECT " + pacoteInsumosDAO.GetStringPersistableAttributes("PI") + @"
                                   FROM PACOTEINSUMOS PI WHERE PI.IDPOTENCIALNIVELTECNOLOGICO = @IDPOTENCIALNIVELTECNOLOGICO
                                    AND (CURRENT_DATE BETWEEN COALESCE( PI.DATAINICIOVIGENCIA,CURRENT_DATE) 
                                            AND  COALESCE( PI.DATAFIMVIGENCIA,CURRENT_DATE));";

                oSQL.ParamByName["IDPOTENCIALNIVELTECNOLOGICO"] = IDPotencialNivelTecnologico;

                return oSQL.Open<Pacoteinsumos>();
            }
        }
    }
}
