/*
 * Loads input-plan packages (PACOTEPLANODEINSUMO) together with data from their linked price
 * lists, through positional SQL run by the inherited Select and one lazily created shared
 * instance. getPacotePlanoDeInsumoPorSafra filters by company, season and a reference date. The
 * two GetPorID overloads look up a single package: one without price data, the other joined to the
 * price list valid at a given date.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    public class PacotePlanoDeInsumoRepository : Repository<PacotePlanoDeInsumo>, IRepository<PacotePlanoDeInsumo>
    {
        private static PacotePlanoDeInsumoRepository instance;

        /// <summary>
        /// Creates the repository on first read and returns that same object afterwards.
        /// </summary>
        public static PacotePlanoDeInsumoRepository Instance
        {
            get
            {
                if (instance == null)
                    instance = new PacotePlanoDeInsumoRepository();
                return instance;
            }
        }

        /// <summary>
        /// Lists active packages of the current company (taken from MobileContext) for the given
        /// season. Both the package and its price list must be valid on dataReferencia. A package
        /// linked to several valid price lists appears once per list. LDP.DATABASE fills both
        /// DATABASE and DATAPRIMEIROVENCIMENTO.
        /// </summary>
        public List<PacotePlanoDeInsumo> getPacotePlanoDeInsumoPorSafra(long IDSafra, DateTime dataReferencia)
        {
            var parameters = new List<object>();
            var sql = @"SELECT PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                   PPDI.DESCRICAO AS DESCRICAO,
                                   PPDI.IDCULTURA AS IDCULTURA,
                                   PPDI.IDSAFRA AS IDSAFRA,
                                   LDP.DATABASE AS DATABASE,
                                   LDP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                   LDP.PERCENTUALANTECIPACAO AS PERCENTUALANTECIPACAO,
                                   LDP.DATABASE AS DATAPRIMEIROVENCIMENTO,
                                   LDP.DATASEGUNDOVENCIMENTO AS DATASEGUNDOVENCIMENTO
                              FROM PACOTEPLANODEINSUMO PPDI
                             INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI USING (IDPACOTEPLANODEINSUMO)
                             INNER JOIN LISTADEPRECO LDP USING(IDLISTADEPRECO)
                             WHERE PPDI.ATIVO = 1
                               AND Date(?) BETWEEN Date(PPDI.DATAINICIOVIGENCIA) AND COALESCE(PPDI.DATAFIMVIGENCIA, Date(?))
                               AND Date(?) BETWEEN Date(LDP.DATAINICIOVIGENCIA) AND COALESCE(LDP.DATAFIMVIGENCIA, Date(?))
                               AND PPDI.IDEMPRESA = ?
                               AND PPDI.IDSAFRA = ?";
            // The date is added four times. Each validity check uses it once as the date being
            // tested and once as the fallback end when DATAFIMVIGENCIA is NULL, so an open-ended
            // range always includes the reference date.
            parameters.Add(dataReferencia);
            parameters.Add(dataReferencia);
            parameters.Add(dataReferencia);
            parameters.Add(dataReferencia);
            // The next two values fill the IDEMPRESA and IDSAFRA placeholders, in that order.
            parameters.Add(MobileContext.Instance.getIdEmpresa());
            parameters.Add(IDSafra);
            return Select<PacotePlanoDeInsumo>(sql, parameters.ToArray());
        }

        /// <summary>
        /// Reads the package by key with no ATIVO, validity or price-list filter, and returns null
        /// when the key is absent.
        /// </summary>
        public PacotePlanoDeInsumo GetPorID(long IDPacotePlanoDeInsumo)
        {
            var parameters = new List<object>();
            var sql = @"SELECT PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                   PPDI.DESCRICAO AS DESCRICAO,
                                   PPDI.IDCULTURA AS IDCULTURA,
                                   PPDI.IDSAFRA AS IDSAFRA,
                                   PPDI.ATIVO AS ATIVO,
                                   PPDI.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                   PPDI.DATAFIMVIGENCIA AS DATAFIMVIGENCIA
                              FROM PACOTEPLANODEINSUMO PPDI
                             WHERE PPDI.IDPACOTEPLANODEINSUMO = ?";

            parameters.Add(IDPacotePlanoDeInsumo);
            return Select<PacotePlanoDeInsumo>(sql, parameters.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Reads the package by key joined to the price list valid on dataReferencia. The INNER
        /// JOIN yields no row, so the result is null, when no list matches. The package's own ATIVO
        /// and validity are not checked. Unlike the per-season query, these comparisons use the
        /// stored values without Date().
        /// </summary>
        public PacotePlanoDeInsumo GetPorID(long IDPacotePlanoDeInsumo, DateTime dataReferencia)
        {
            var parameters = new List<object>();
            var sql = @"SELECT PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                   PPDI.DESCRICAO AS DESCRICAO,
                                   PPDI.IDCULTURA AS IDCULTURA,
                                   PPDI.IDSAFRA AS IDSAFRA,
                                   PPDI.ATIVO AS ATIVO,
                                   PPDI.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                   PPDI.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                   LDP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                   LDP.DATABASE AS DATABASE,
                                   LDP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                   LDP.PERCENTUALANTECIPACAO AS PERCENTUALANTECIPACAO,
                                   LDP.DATABASE AS DATAPRIMEIROVENCIMENTO,
                                   LDP.DATASEGUNDOVENCIMENTO AS DATASEGUNDOVENCIMENTO
                              FROM PACOTEPLANODEINSUMO PPDI
                             INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI ON PPDI.IDPACOTEPLANODEINSUMO = LPPDI.IDPACOTEPLANODEINSUMO
                             INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = LPPDI.IDLISTADEPRECO
                                                        AND ? BETWEEN LDP.DATAINICIOVIGENCIA AND COALESCE(LDP.DATAFIMVIGENCIA, ?)
                             WHERE PPDI.IDPACOTEPLANODEINSUMO = ?";

            // Two copies of the date fill the BETWEEN test and the NULL end-date fallback, and the
            // id comes last for the WHERE placeholder.
            parameters.Add(dataReferencia);
            parameters.Add(dataReferencia);
            parameters.Add(IDPacotePlanoDeInsumo);
            return Select<PacotePlanoDeInsumo>(sql, parameters.ToArray()).FirstOrDefault();
        }
    }
}
