/*
 * Reads Niveltecnologico records in three ways: by a single ID through AbstractDAO's generic
 * helpers, by a list of IDs, and as a filtered list of active rows for a selector.
 * GetNivelTecnologico_Seletor opens a query on the DAO's TransactionDB and lets
 * PreparaSQLGetListVigentes fill in its SQL and parameters before opening it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace CRM.DAO.dao
{
    public class NivelTecnologicoDAO : AbstractDAO<Niveltecnologico>
    {
        public NivelTecnologicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        public Niveltecnologico Get(long idniveltecnologico)
        {
            return GetGeneric(idniveltecnologico);
        }

        /// <summary>
        /// The IDs are joined directly into the IN list rather than bound as parameters: [3, 7]
        /// gives "IN(3,7)".
        /// </summary>
        public List<Niveltecnologico> GetListByListIDNivelTecnologico(List<long> ListIDNivelTecnologico)
        {
            using (ISQLQuery QueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                QueryTemp.SQL = "SELECT " + GetStringPersistableAttributes()
                                + @"
                                FROM NIVELTECNOLOGICO 
                                WHERE IDNIVELTECNOLOGICO IN("
                                + string.Join(",", ListIDNivelTecnologico)
                                + ")"
                                ;
                return QueryTemp.Open<Niveltecnologico>();
            }
        }

        public async Task<Niveltecnologico> GetAsync(long idniveltecnologico)
        {
            return await GetGenericAsync(idniveltecnologico);
        }

        public List<Niveltecnologico> GetNivelTecnologico_Seletor(string Busca)
        {
            using (ISQLQuery QueryTemp = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListVigentes(Busca, QueryTemp);

                return QueryTemp.Open<Niveltecnologico>();
            }
        }

        /// <summary>
        /// Replaces any SQL already on oSQL. Rows are limited to the group in
        /// Contexto.Instance.IDGrupoEmpresarial, to ATIVO = 1 and to a contains match on DESCRICAO
        /// that ignores case, and are ordered by CODIGO.
        /// </summary>
        public void PreparaSQLGetListVigentes(string Descricao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT IDNIVELTECNOLOGICO,
                                CODIGO,
                                DESCRICAO,
                                ATIVO,
                                IDGRUPOEMPRESARIAL
                           FROM NIVELTECNOLOGICO
                          WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                            AND (UPPER(DESCRICAO) LIKE @DESCRICAO)
                            AND ATIVO = 1
                          ORDER BY CODIGO";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            // Descricao must not be null, since ToUpper is called on it. "pc" binds "%PC%", and an
            // empty string binds "%%", which matches every description.
            oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
        }
    }
}
