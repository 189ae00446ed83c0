/*
 * Reads and writes POMarketingCultura records through the AbstractDAO base. Single-record get,
 * save and remove hand straight off to the generic base methods. Each list lookup creates its own
 * ISQLQuery from Contexto.Util with this DAO's TransactionDB and disposes it when its using block
 * ends. Private builders fill a query passed in, so a sync method and its async variant share one
 * statement text. A separate query totals potential planted area per city for a crop, region and
 * technology level, limited to cities reachable through the user's branches.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;

using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class POMarketingCulturaDAO : AbstractDAO<POMarketingCultura>
    {
        /// <summary>
        /// Both arguments are optional and go to the base constructor unchanged.
        /// </summary>
        public POMarketingCulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public POMarketingCultura Get(long IDPOMarketingCultura)
        {
            return GetGeneric(IDPOMarketingCultura);
        }

        public async Task<POMarketingCultura> GetAsync(long IDPOMarketingCultura)
        {
            return await GetGenericAsync(IDPOMarketingCultura);
        }

        /// <summary>
        /// Returns every row tied to one POMARKETINGGERAL id, using the same statement as the async
        /// variant.
        /// </summary>
        public List<POMarketingCultura> GetListByIDPOMarketingCulturaByGeral(long IDPOMarketingGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQLListByIDPOMarketingCulturaByGeral(oSQL, IDPOMarketingGeral);
                return oSQL.Open<POMarketingCultura>();
            }
        }

        /// <summary>
        /// The ids are joined with commas into the IN list, so [4, 9] gives IN(4,9).
        /// </summary>
        public List<POMarketingCultura> GetListByListIDPOMarketingGeral(List<long> ListIDPOMarketingGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQLGetListByListIDPOMarketingGeral(oSQL, ListIDPOMarketingGeral);
                return oSQL.Open<POMarketingCultura>();
            }
        }

        public async Task<List<POMarketingCultura>> GetListByIDPOMarketingCulturaByGeralAsync(long IDPOMarketingGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                SQLListByIDPOMarketingCulturaByGeral(oSQL, IDPOMarketingGeral);
                return await oSQL.OpenAsync<POMarketingCultura>(false);
            }
        }

        /// <summary>
        /// Only sets the text and binds the parameter; the caller opens the query afterwards. The
        /// column list comes from GetStringPersistableAttributes, so it follows the entity's
        /// persistable attributes.
        /// </summary>
        private void SQLListByIDPOMarketingCulturaByGeral(ISQLQuery oSQL, long IDPOMarketingGeral)
        {
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM POMARKETINGCULTURA
                               WHERE IDPOMARKETINGGERAL = @IDPOMARKETINGGERAL";
            oSQL.ParamByName["IDPOMARKETINGGERAL"] = IDPOMarketingGeral;
        }

        /// <summary>
        /// The ids are written into the statement text, so there is no parameter to bind here.
        /// </summary>
        private void SQLGetListByListIDPOMarketingGeral(ISQLQuery oSQL, List<long> ListIDPOMarketingGeral)
        {
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                            FROM POMARKETINGCULTURA
                            WHERE IDPOMARKETINGGERAL IN({string.Join(",", ListIDPOMarketingGeral)})";
        }

        public void Salvar(POMarketingCultura POMarketingCultura)
        {
            SaveChanges(POMarketingCultura);
        }

        public async Task SalvarAsync(POMarketingCultura POMarketingCultura)
        {
            await SaveChangesAsync(POMarketingCultura);
        }

        public void Remover(long IDPOMarketingCultura)
        {
            Remove(IDPOMarketingCultura);
        }
        /// <summary>
        /// The CIDADESPORREGIAO step collects cities whose regions are linked to branches found in
        /// the user's PERFILUSUARIOFILIALWEB rows. It keeps only city-region links valid today, and
        /// a missing end date counts as today. The main query keeps the requested region only when
        /// it has AREAATUACAO = 1, the crop taken from the harvest (SAFRA), the technology level
        /// and a non-null IBGE year. It sums AREA per potential-area id, city and year, newest year
        /// first.
        /// </summary>
        public List<Areapotencialcidade> GetAreaPotencialCidadePorCultura(long IDCultura, long IDUsuario, long IDRegiao, long IDNivelTecnologico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL +=
                    $@"WITH 
                                 CIDADESPORREGIAO AS (
                                  SELECT DISTINCT CR.IDREGIAO,CR.IDCIDADE FROM CIDADEREGIAO CR 
	                                  INNER JOIN REGIAOFILIAL RF ON RF.IDREGIAO = CR.IDREGIAO AND RF.IDFILIAL IN 
		                                                       (SELECT DISTINCT IDFILIAL FROM PERFILUSUARIOFILIALWEB PW WHERE PW.IDUSUARIO = @IDUSUARIO 
		                                                       UNION
		                                                       SELECT DISTINCT IDFILIAL FROM PERFILUSUARIOFILIALWEB PW WHERE PW.IDUSUARIO = @IDUSUARIO) 
	                                                   INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDFILIAL = RF.IDFILIAL				  
                                  WHERE CURRENT_DATE BETWEEN CR.DATAINICIOVIGENCIA  AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE) 
                                 )
                                 SELECT DISTINCT 
                                 APC.IDAREAPOTENCIALCIDADE,
                                 C.IDCIDADE,
                                 SUM(APC.AREA) AS AREA,
                                 APC.ANOAREAIBGE 
                                 FROM AREAPOTENCIALCIDADE APC
                                 INNER JOIN CIDADESPORREGIAO CPR ON CPR.IDCIDADE = APC.IDCIDADE
                                 INNER JOIN REGIAO R ON R.IDREGIAO = CPR.IDREGIAO AND R.AREAATUACAO = 1
                                 INNER JOIN CIDADE C ON C.IDCIDADE = CPR.IDCIDADE
                                 INNER JOIN SAFRA S ON S.IDSAFRA = APC.IDSAFRA 
                                 WHERE  S.IDCULTURA = @IDCULTURA AND APC.IDNIVELTECNOLOGICO = @IDNIVELTECNOLOGICO  AND APC.ANOAREAIBGE IS NOT NULL  
                                 AND R.IDREGIAO = @IDREGIAO
                                 GROUP BY APC.IDAREAPOTENCIALCIDADE,C.IDCIDADE,APC.ANOAREAIBGE ORDER BY APC.ANOAREAIBGE DESC";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDREGIAO"] = IDRegiao;
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDNIVELTECNOLOGICO"] = IDNivelTecnologico ;
                // Falls back to an empty list when Open yields null, so callers never receive
                // null.
                return oSQL.Open<Areapotencialcidade>() ?? new List<Areapotencialcidade>();            
            }
        }
    }
}
