/*
 * Finds the payment condition a user may use for one price-table condition. It reads it from the
 * user's own grants or from the branches the user's web profile covers. Both sources are read in a
 * single UNION query, each row marked with whether today falls inside its validity window. Only
 * the first row returned is kept.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.condicaopagamento;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.condicaotabelaprecousuario
{
    public class CondicaoTabelaPrecoUsuarioRepository : Repository
    {
        static CondicaoTabelaPrecoUsuarioRepository _Instance = null;
        public static CondicaoTabelaPrecoUsuarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CondicaoTabelaPrecoUsuarioRepository();

                return _Instance;
            }
        }

        /// <summary>
        /// Returns null when neither the user nor any of the user's branches has a row for the
        /// condition. The first UNION part matches on IDUSUARIO directly. The second matches branch
        /// rows whose IDFILIAL appears in PERFILUSUARIOFILIALWEB for the user. The branch part puts
        /// IDCONDICAOTABELAPRECOFILIAL in the first column, so both sources map to the same
        /// columns.
        /// </summary>
        public async Task<CondicaoDePagamento> GetCondicaoTabelaPrecoUsuarioFilialPorIDCondicaoIDUsuario(long IDCondicaoTabelaPreco, long IDUsuario)
        {
            // An end date past year 3000 is returned as NULL, meaning no end. VIGENTE treats a
            // missing start or end as today. For example, with no start and an end of tomorrow,
            // the check runs from today to tomorrow and is true. VIGENTE reads the raw column, so
            // a year-3500 end still counts as current.
            var query = $@"SELECT CTPR.IDCONDICAOTABELAPRECOUSUARIO,
                                        CTPR.IDCONDICAOTABELAPRECO,
                                        CTPR.DATAINICIOVIGENCIA,
                                        CASE 
                                          WHEN CAST(STRFTIME('%Y', CTPR.DATAFIMVIGENCIA) AS INTEGER) > 3000 
                                          THEN NULL 
                                          ELSE CTPR.DATAFIMVIGENCIA 
                                        END DATAFIMVIGENCIA,
                                        CURRENT_DATE BETWEEN DATE(COALESCE(CTPR.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(CTPR.DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE
                                   FROM CONDICAOTABELAPRECOUSUARIO CTPR
                                   WHERE CTPR.IDCONDICAOTABELAPRECO = {IDCondicaoTabelaPreco}
                                    AND (CTPR.IDUSUARIO = {IDUsuario})
                                UNION
                                 SELECT CTPR.IDCONDICAOTABELAPRECOFILIAL,
                                        CTPR.IDCONDICAOTABELAPRECO,
                                        CTPR.DATAINICIOVIGENCIA,
                                        CASE 
                                          WHEN CAST(STRFTIME('%Y', CTPR.DATAFIMVIGENCIA) AS INTEGER) > 3000 
                                          THEN NULL 
                                          ELSE CTPR.DATAFIMVIGENCIA 
                                        END DATAFIMVIGENCIA,
                                        CURRENT_DATE BETWEEN DATE(COALESCE(CTPR.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(CTPR.DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE
                                   FROM CONDICAOTABELAPRECOFILIAL CTPR
                                  INNER JOIN FILIAL U USING(IDFILIAL)
                                     WHERE CTPR.IDCONDICAOTABELAPRECO = {IDCondicaoTabelaPreco}
                                    AND (CTPR.IDFILIAL IN (SELECT DISTINCT IDFILIAL FROM PERFILUSUARIOFILIALWEB PW WHERE PW.IDUSUARIO = {IDUsuario}))";

            return (await SelectAsync<CondicaoDePagamento>(query)).FirstOrDefault();
        }
    }
}
