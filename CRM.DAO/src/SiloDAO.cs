using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Silos (SILO) with the site (LOCAL) they stand on; a silo belongs to the company group of
    /// the partner whose site holds it.
    /// </summary>
    public class SiloDAO : AbstractDAO<Silo>
    {
        public SiloDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public Silo Get(long IDSilo)
        {
            return GetGeneric(IDSilo);
        }

        /// <summary>
        /// The silos of the context's company group, with the site's description and the
        /// "silo - city - UF" label, ordered by that label; sites inactive or eliminated are left
        /// out unless IncluirLocaisInativos.
        /// </summary>
        private void PreparaSQLGetListDoGrupoEmpresarial(ISQLQuery oSQL, bool IncluirLocaisInativos)
        {
            oSQL.SQL = @"SELECT S.IDSILO,
                                S.IDLOCAL,
                                S.DESCRICAO,
                                L.DESCRICAO AS LOCAL,
                                S.DESCRICAO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA AS SILO_LOCAL
                           FROM SILO S
                          INNER JOIN LOCAL L ON L.IDLOCAL = S.IDLOCAL
                          INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                          INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                           LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                          WHERE COALESCE(P.IDGRUPOEMPRESARIAL, @IDGRUPOEMPRESARIAL) = @IDGRUPOEMPRESARIAL ";
            if (!IncluirLocaisInativos)
                oSQL.SQL += " AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO, 0) = 0 ";
            oSQL.SQL += " ORDER BY SILO_LOCAL";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        public List<Silo> GetListDoGrupoEmpresarialContexto(bool IncluirLocaisInativos)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListDoGrupoEmpresarial(oSQL, IncluirLocaisInativos);
                return oSQL.Open<Silo>();
            }
        }

        public async Task<List<Silo>> GetListDoGrupoEmpresarialContextoAsync(bool IncluirLocaisInativos)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListDoGrupoEmpresarial(oSQL, IncluirLocaisInativos);
                return await oSQL.OpenAsync<Silo>();
            }
        }
    }
}
