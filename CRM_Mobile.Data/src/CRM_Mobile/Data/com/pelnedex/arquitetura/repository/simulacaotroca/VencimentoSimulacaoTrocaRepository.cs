/*
 * Stores and reads the due-date installments (VENCIMENTOSIMULACAOTROCA) of a trade simulation. It
 * also reads the payment terms those installments are built from, either campaign-wide
 * (PRAZOCAMPANHATROCA) or per silo (SILOPRAZOCAMPANHATROCA). Both term queries fill the same
 * PrazoCampanhaTroca shape and leave null the id column of the other source, so a caller can tell
 * which table a term came from. Salvar stores both term ids carried on the installment, and
 * Atualizar later rewrites only its amount columns. Instance lazily creates one shared repository
 * and keeps it.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca
{
    public class VencimentoSimulacaoTrocaRepository : Repository, IRepository<VencimentoSimulacaoTroca>
    {
        /// <summary>
        /// Holds the single shared instance, created on the first read of Instance and reused
        /// afterwards.
        /// </summary>
        private static VencimentoSimulacaoTrocaRepository _Instance;

        public static VencimentoSimulacaoTrocaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VencimentoSimulacaoTrocaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Removes the VENCIMENTOSIMULACAOTROCA row whose IDVENCIMENTOSIMULACAOTROCA equals ID
        /// through the inherited Delete, and passes on its result.
        /// </summary>
        public bool Excluir(long ID)
        {
            return this.Delete("VENCIMENTOSIMULACAOTROCA", "IDVENCIMENTOSIMULACAOTROCA", ID);
        }

        /// <summary>
        /// Returns one installment with the abbreviations (SIGLA) of its base and commercial units,
        /// or null when no row matches. The commercial unit uses a LEFT JOIN, so a missing unit
        /// just leaves UNIDADEDEMEDIDACOMERCIAL null. The base unit uses an INNER JOIN, so an
        /// installment whose IDUNIDADEDEMEDIDABASE matches no UNIDADEDEMEDIDA row is not found
        /// here. GetVencimentosPorSimulacaoTroca still lists such an installment.
        /// </summary>
        public VencimentoSimulacaoTroca GetPorID(long ID)
        {
            return this.Select<VencimentoSimulacaoTroca>(
                    @"SELECT VENCIMENTOSIMULACAOTROCA.IDVENCIMENTOSIMULACAOTROCA,
                                                             VENCIMENTOSIMULACAOTROCA.IDSIMULACAOTROCA,
                                                             VENCIMENTOSIMULACAOTROCA.PARCELA,
                                                             VENCIMENTOSIMULACAOTROCA.PRAZO,
                                                             VENCIMENTOSIMULACAOTROCA.DATAVENCIMENTO,
                                                             VENCIMENTOSIMULACAOTROCA.VALOR,
                                                             VENCIMENTOSIMULACAOTROCA.VALORUNDBASE,
                                                             VENCIMENTOSIMULACAOTROCA.VALORUNDCOMERCIAL,
                                                       
                                                             VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDABASE,
                                                             UNDBASE.SIGLA AS UNIDADEDEMEDIDABASE,
                                                       
                                                             VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDACOMERCIAL,
                                                             UNDCOM.SIGLA AS UNIDADEDEMEDIDACOMERCIAL,
                                                             VENCIMENTOSIMULACAOTROCA.IDPRAZOCAMPANHATROCA AS IDPRAZOCAMPANHATROCA,
                                                             VENCIMENTOSIMULACAOTROCA.IDSILOPRAZOCAMPANHATROCA AS IDSILOPRAZOCAMPANHATROCA,
                                                             VENCIMENTOSIMULACAOTROCA.VALORPRAZO,
                                                             VENCIMENTOSIMULACAOTROCA.VALORPRAZOORIGINAL,
                                                             VENCIMENTOSIMULACAOTROCA.PERCENTUALACRESCIMOPOSTERGACAO
                                                        FROM VENCIMENTOSIMULACAOTROCA
                                                       LEFT JOIN UNIDADEDEMEDIDA UNDCOM ON (VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDACOMERCIAL = UNDCOM.IDUNIDADEDEMEDIDA)
                                                       INNER JOIN UNIDADEDEMEDIDA UNDBASE ON (VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDABASE = UNDBASE.IDUNIDADEDEMEDIDA)
                                                       WHERE VENCIMENTOSIMULACAOTROCA.IDVENCIMENTOSIMULACAOTROCA = ?", ID)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Lists every installment of a simulation ordered by PARCELA, so installment 1 comes
        /// before installment 2 and so on. Both unit joins are LEFT JOINs here, so an installment
        /// stays in the list even without a matching unit, and its abbreviation columns are then
        /// null. Each column is aliased to its own name, giving the same columns as GetPorID.
        /// </summary>
        public List<VencimentoSimulacaoTroca> GetVencimentosPorSimulacaoTroca(long IDSimulacaoTroca)
        {
            return this.Select<VencimentoSimulacaoTroca>(
                @"SELECT DISTINCT VENCIMENTOSIMULACAOTROCA.IDVENCIMENTOSIMULACAOTROCA AS IDVENCIMENTOSIMULACAOTROCA,
                                                             VENCIMENTOSIMULACAOTROCA.IDSIMULACAOTROCA AS IDSIMULACAOTROCA,
                                                             VENCIMENTOSIMULACAOTROCA.PARCELA AS PARCELA,
                                                             VENCIMENTOSIMULACAOTROCA.PRAZO AS PRAZO,
                                                             VENCIMENTOSIMULACAOTROCA.DATAVENCIMENTO AS DATAVENCIMENTO,
                                                             VENCIMENTOSIMULACAOTROCA.VALOR AS VALOR,
                                                             VENCIMENTOSIMULACAOTROCA.VALORUNDBASE AS VALORUNDBASE,
                                                             VENCIMENTOSIMULACAOTROCA.VALORUNDCOMERCIAL AS VALORUNDCOMERCIAL,
                                                       
                                                             VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDABASE AS IDUNIDADEDEMEDIDABASE,
                                                             UNDBASE.SIGLA AS UNIDADEDEMEDIDABASE,
                                                       
                                                             VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDACOMERCIAL AS IDUNIDADEDEMEDIDACOMERCIAL,
                                                             UNDCOM.SIGLA AS UNIDADEDEMEDIDACOMERCIAL,
                                                             VENCIMENTOSIMULACAOTROCA.IDPRAZOCAMPANHATROCA AS IDPRAZOCAMPANHATROCA,
                                                             VENCIMENTOSIMULACAOTROCA.VALORPRAZO AS VALORPRAZO,
                                                             VENCIMENTOSIMULACAOTROCA.VALORPRAZOORIGINAL AS VALORPRAZOORIGINAL,
                                                             VENCIMENTOSIMULACAOTROCA.PERCENTUALACRESCIMOPOSTERGACAO AS PERCENTUALACRESCIMOPOSTERGACAO, 
                                                             VENCIMENTOSIMULACAOTROCA.IDSILOPRAZOCAMPANHATROCA AS IDSILOPRAZOCAMPANHATROCA
                                                        FROM VENCIMENTOSIMULACAOTROCA
                                                       LEFT JOIN UNIDADEDEMEDIDA UNDCOM ON (VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDACOMERCIAL = UNDCOM.IDUNIDADEDEMEDIDA)
                                                       LEFT JOIN UNIDADEDEMEDIDA UNDBASE ON (VENCIMENTOSIMULACAOTROCA.IDUNIDADEDEMEDIDABASE = UNDBASE.IDUNIDADEDEMEDIDA)
                                                       WHERE VENCIMENTOSIMULACAOTROCA.IDSIMULACAOTROCA = ?
                                                       ORDER BY VENCIMENTOSIMULACAOTROCA.PARCELA", IDSimulacaoTroca);
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can be called only through an
        /// IRepository&lt;VencimentoSimulacaoTroca&gt; reference, not on the class itself.
        /// </summary>
        List<VencimentoSimulacaoTroca> IRepository<VencimentoSimulacaoTroca>.Select()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the campaign-wide terms of a trade campaign. Each unit column is built as the
        /// description followed by the abbreviation in parentheses, so DESCRICAO Kilogram and SIGLA
        /// KG give Kilogram(KG). With the LEFT JOINs, a missing unit makes that || concatenation
        /// null under standard SQL rules. NULL AS IDSILOPRAZOCAMPANHATROCA marks these rows as
        /// campaign terms.
        /// </summary>
        public List<PrazoCampanhaTroca> GetPrazosPorCampanha(long IDCampanhaTroca)
        {
            // The query has no ORDER BY, so callers receive the terms in whatever order the
            // database returns them, not by PARCELA.
            return this.Select<PrazoCampanhaTroca>(
                    @"SELECT PRAZOCAMPANHATROCA.IDPRAZOCAMPANHATROCA,
                                                       PRAZOCAMPANHATROCA.PARCELA,
                                                       PRAZOCAMPANHATROCA.VENCIMENTOPOR,
                                                       PRAZOCAMPANHATROCA.DIASVENCIMENTO,
                                                       PRAZOCAMPANHATROCA.DATAVENCIMENTO,
                                                       PRAZOCAMPANHATROCA.VALOR,
                                                       PRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDABASE,
                                                       PRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDACOMERCIAL,
                                                       PRAZOCAMPANHATROCA.IDCAMPANHATROCA,
                                                       UNDBASE.DESCRICAO||'('||UNDBASE.SIGLA||')' AS UNIDADEDEMEDIDABASE,
                                                       UNDCOMERCIAL.DESCRICAO||'('||UNDCOMERCIAL.SIGLA||')' AS UNIDADEDEMEDIDACOMERCIAL,
                                                       PRAZOCAMPANHATROCA.PERCENTUALACRESCIMOPOSTERGACAO,
                                                       NULL AS IDSILOPRAZOCAMPANHATROCA
                                                  FROM PRAZOCAMPANHATROCA
                                                  LEFT JOIN UNIDADEDEMEDIDA UNDBASE ON (PRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDABASE = UNDBASE.IDUNIDADEDEMEDIDA)
                                                  LEFT JOIN UNIDADEDEMEDIDA UNDCOMERCIAL ON (PRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDACOMERCIAL = UNDCOMERCIAL.IDUNIDADEDEMEDIDA)
                                                 WHERE PRAZOCAMPANHATROCA.IDCAMPANHATROCA = ?", IDCampanhaTroca);
        }

        /// <summary>
        /// Reads the terms a campaign defines for one silo. SILOCAMPANHATROCA links each
        /// SILOPRAZOCAMPANHATROCA row to a silo, and both the campaign and the silo must match. The
        /// columns match GetPrazosPorCampanha in the same order, but the id comes from
        /// IDSILOPRAZOCAMPANHATROCA and IDPRAZOCAMPANHATROCA is null.
        /// </summary>
        public List<PrazoCampanhaTroca> GetPrazosPorCampanhaESilo(long IDCampanhaTroca, long IDSilo)
        {
            // A silo with no SILOCAMPANHATROCA row for this campaign yields an empty list. The
            // query does not fall back to the campaign-wide terms; a caller that wants them must
            // call GetPrazosPorCampanha.
            return this.Select<PrazoCampanhaTroca>(
                    @"SELECT SILOPRAZOCAMPANHATROCA.IDSILOPRAZOCAMPANHATROCA,
                                                       SILOPRAZOCAMPANHATROCA.PARCELA,
                                                       SILOPRAZOCAMPANHATROCA.VENCIMENTOPOR,
                                                       SILOPRAZOCAMPANHATROCA.DIASVENCIMENTO,
                                                       SILOPRAZOCAMPANHATROCA.DATAVENCIMENTO,
                                                       SILOPRAZOCAMPANHATROCA.VALOR,
                                                       SILOPRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDABASE,
                                                       SILOPRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDACOMERCIAL,
                                                       SILOPRAZOCAMPANHATROCA.IDCAMPANHATROCA,
                                                       UNDBASE.DESCRICAO||'('||UNDBASE.SIGLA||')' AS UNIDADEDEMEDIDABASE,
                                                       UNDCOMERCIAL.DESCRICAO||'('||UNDCOMERCIAL.SIGLA||')' AS UNIDADEDEMEDIDACOMERCIAL,
                                                       SILOPRAZOCAMPANHATROCA.PERCENTUALACRESCIMOPOSTERGACAO,
                                                       NULL AS IDPRAZOCAMPANHATROCA
                                                  FROM SILOPRAZOCAMPANHATROCA
                                                  INNER JOIN SILOCAMPANHATROCA ON SILOCAMPANHATROCA.IDSILOCAMPANHATROCA = SILOPRAZOCAMPANHATROCA.IDSILOCAMPANHATROCA
                                                  LEFT JOIN UNIDADEDEMEDIDA UNDBASE ON (SILOPRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDABASE = UNDBASE.IDUNIDADEDEMEDIDA)
                                                  LEFT JOIN UNIDADEDEMEDIDA UNDCOMERCIAL ON (SILOPRAZOCAMPANHATROCA.IDUNIDADEDEMEDIDACOMERCIAL = UNDCOMERCIAL.IDUNIDADEDEMEDIDA)
                                                 WHERE SILOPRAZOCAMPANHATROCA.IDCAMPANHATROCA = ? AND SILOCAMPANHATROCA.IDSILO = ?", IDCampanhaTroca, IDSilo);
        }

        /// <summary>
        /// Inserts a new installment whose id is already set on the object. The fifteen values bind
        /// to the ? placeholders by position, so they must stay in the same order as the column
        /// list. Returns true only when Execute returns 1.
        /// </summary>
        public bool Salvar(VencimentoSimulacaoTroca vencimento)
        {
            // The term's amount and PERCENTUALACRESCIMOPOSTERGACAO are copied into the
            // installment's own row. Later edits to a PRAZOCAMPANHATROCA or SILOPRAZOCAMPANHATROCA
            // row therefore do not change installments that were already stored.
            return
                Execute(
                        @"INSERT 
                               INTO VENCIMENTOSIMULACAOTROCA (IDVENCIMENTOSIMULACAOTROCA, 
                                                              PARCELA, 
                                                              PRAZO, 
                                                              DATAVENCIMENTO, 
                                                              VALOR, 
                                                              VALORUNDBASE, 
                                                              VALORUNDCOMERCIAL, 
                                                              IDUNIDADEDEMEDIDABASE, 
                                                              IDUNIDADEDEMEDIDACOMERCIAL, 
                                                              IDSIMULACAOTROCA, 
                                                              IDPRAZOCAMPANHATROCA,
                                                              VALORPRAZO,
                                                              VALORPRAZOORIGINAL,
                                                              PERCENTUALACRESCIMOPOSTERGACAO,
                                                              IDSILOPRAZOCAMPANHATROCA)
                             VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                    vencimento.IDVencimentoSimulacaoTroca,
                                    vencimento.Parcela,
                                    vencimento.Prazo,
                                    vencimento.DataVencimento,
                                    vencimento.Valor,
                                    vencimento.ValorUndBase,
                                    vencimento.ValorUndComercial,
                                    vencimento.IDUnidadeDeMedidaBase,
                                    vencimento.IDUnidadeDeMedidaComercial,
                                    vencimento.IDSimulacaoTroca,
                                    vencimento.IDPrazoCampanhaTroca,
                                    vencimento.ValorPrazo,
                                    vencimento.ValorPrazoOriginal,
                                    vencimento.PercentualAcrescimoPostergacao,
                                    vencimento.IDSiloPrazoCampanhaTroca
                                ) == 1;
        }

        /// <summary>
        /// Rewrites only VALORPRAZO, VALORUNDBASE, VALORUNDCOMERCIAL and VALOR of the installment
        /// with the given id. Term ids, date, units and percentage stay as they were inserted.
        /// Returns true only when Execute returns 1, so an id with no row gives false.
        /// </summary>
        public bool Atualizar(VencimentoSimulacaoTroca vencimento)
        {
            return
                    Execute(@" UPDATE 
                                    VENCIMENTOSIMULACAOTROCA
                                SET VALORPRAZO = ? ,
                                    VALORUNDBASE = ?,
                                    VALORUNDCOMERCIAL = ?,
                                    VALOR = ?
                                WHERE IDVENCIMENTOSIMULACAOTROCA = ? ",
                        vencimento.ValorPrazo,
                        vencimento.ValorUndBase,
                        vencimento.ValorUndComercial,
                        vencimento.Valor,
                        vencimento.IDVencimentoSimulacaoTroca
                    ) == 1;
        }
    }
}
