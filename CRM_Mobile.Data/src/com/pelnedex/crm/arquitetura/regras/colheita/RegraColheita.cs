/*
 * Keeps the harvest (Colheita) records of the current atendimento in step with the repository, and
 * works out the area and production figures for the harvest form. Save, find and delete each take
 * an emMemoria flag. When it is false they go through PlantioColheitaRepository, and save and
 * delete also touch the shared RegraAtendimento.atendimento.listColheita. When it is true they
 * work only on that list, and new records get their id from DralaTra. Each of these returns a
 * tuple holding a success flag and a message, reporting any exception through
 * DCUtils.EnviaInsights instead of throwing it. The area methods combine totals from
 * PropriedadeRepository and PlantioColheitaRepository and format them with ToMetros.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.atendimento;

namespace com.pelnedex.crm.arquitetura.regras.colheita
{
    /// <summary>
    /// The class holds no state of its own apart from the two repository fields. All the harvest
    /// state it edits lives on RegraAtendimento.atendimento, so that object must be non-null before
    /// any list-based path runs.
    /// </summary>
    public class RegraColheita
    {
        /// <summary>
        /// These are shared singleton repositories, read once when the class is first used.
        /// </summary>
        static PlantioColheitaRepository colheitaRep = PlantioColheitaRepository.Instance;
        static PropriedadeRepository propriedadeRep = PropriedadeRepository.Instance;

        /// <summary>
        /// Returns (true, null) on success or (false, exception message) on failure. When emMemoria
        /// is false, the record is written to the list and also saved through the repository. When
        /// it is true, only the list changes, and novo can force the choice between new and
        /// existing.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizar(Colheita colheita, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    // A record with no id is new, so it is appended and marked novo, which makes
                    // the repository call below receive true.
                    if (!colheita.idColheita.HasValue)
                    {
                        RegraAtendimento.atendimento.listColheita = (RegraAtendimento.atendimento.listColheita == null ? new List<Colheita>() : RegraAtendimento.atendimento.listColheita);
                        RegraAtendimento.atendimento.listColheita.Add(colheita);
                        colheita.novo = true;
                    }
                    else
                    {
                        colheita.alterado = true;
                        colheita.novo = false;
                        // Replace by id: if no entry matches, FirstOrDefault yields null, Remove
                        // finds nothing, and the record is simply added. This branch creates
                        // listColheita when it is still null.
                        RegraAtendimento.atendimento.listColheita = (RegraAtendimento.atendimento.listColheita == null ? new List<Colheita>() : RegraAtendimento.atendimento.listColheita);
                        RegraAtendimento.atendimento.listColheita.Remove(RegraAtendimento.atendimento.listColheita.Where(s => s.idColheita == colheita.idColheita).FirstOrDefault());
                        RegraAtendimento.atendimento.listColheita.Add(colheita);
                        // OrderBy and ToList build a new list, so the atendimento gets a new
                        // reference sorted by idColheita. Anyone holding the old list reference no
                        // longer sees later changes.
                        RegraAtendimento.atendimento.listColheita = RegraAtendimento.atendimento.listColheita.OrderBy(s => s.idColheita).ToList();
                    }

                    // This runs for both branches and passes the novo flag that was set just
                    // above.
                    colheitaRep.Salvar(colheita, colheita.novo);
                }
                else
                {
                    // The == operator binds tighter than ??, so this reads as novo ?? (id == 0).
                    // An explicit novo decides the branch, and without one a null or zero id
                    // counts as new. For example, novo = false with id 0 takes the replace branch.
                    if (novo ?? colheita.idColheita.GetValueOrDefault() == 0)
                    {
                        // The in-memory path gets its id here, keyed by "PLANTIOCOLHEITA", so
                        // later finds, replaces and deletes can match the record by id.
                        colheita.idColheita = DralaTra.getInstance().getNextID("PLANTIOCOLHEITA");
                        colheita.novo = true;
                        if (RegraAtendimento.atendimento.listColheita == null)
                            RegraAtendimento.atendimento.listColheita = new List<Colheita>() { colheita };
                        else
                            RegraAtendimento.atendimento.listColheita.Add(colheita);
                    }
                    else
                    {
                        colheita.alterado = true;
                        // Replaces the entry that has the same id, then re-sorts the list by id,
                        // as the repository path does.
                        RegraAtendimento.atendimento.listColheita.Remove(RegraAtendimento.atendimento.listColheita.Where(s => s.idColheita == colheita.idColheita).FirstOrDefault());
                        RegraAtendimento.atendimento.listColheita.Add(colheita);
                        RegraAtendimento.atendimento.listColheita = RegraAtendimento.atendimento.listColheita.OrderBy(s => s.idColheita).ToList();
                    }                    
                }
            }
            catch (Exception e)
            {
                // Any failure, including one raised by the repository, is reported and turned into
                // a (false, message) result.
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Returns (record, found, message). When a record exists, found is true and the message is
        /// null. Otherwise the message is the fixed not-found text, or the exception message after
        /// a failure.
        /// </summary>
        public static Tuple<Colheita, bool, string> FindColheita(long idColheita, bool emMemoria = false)
        {
            const string msg_nao_encontrado = "Registro não encontrado";
            Colheita colheita = null;

            try
            {
                if (!emMemoria)
                {
                    colheita = colheitaRep.findColheita(idColheita);                    
                }
                else if (RegraAtendimento.atendimento.listColheita != null)
                {
                    // The in-memory lookup also returns entries flagged excluido, because an
                    // in-memory delete only sets that flag.
                    colheita = RegraAtendimento.atendimento.listColheita.Where(s => s.idColheita == idColheita).FirstOrDefault();                    
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindColheita");
                return new Tuple<Colheita, bool, string>(colheita, false, e.Message);
            }

            return new Tuple<Colheita, bool, string>(colheita, colheita != null, colheita != null ? null : msg_nao_encontrado);
        }

        public static Tuple<bool, string> Excluir(long idColheita, bool emMemoria = false)
        {
            const string msg_nao_encontrado = "Registro não encontrado";
            bool found = false;
            try
            {
                if (!emMemoria)
                {
                    // When listColheita is null there is no entry to flag, and the repository
                    // delete still runs.
                    var colheita = RegraAtendimento.atendimento.listColheita?.Where(s => s.idColheita == idColheita).FirstOrDefault();
                    found = (colheita != null);
                    if (found)
                        colheita.excluido = true;

                    // found is overwritten here, so the result reflects only the repository delete
                    // and not whether the list held the record.
                    found = colheitaRep.deleteColheita(idColheita);
                }
                else if (RegraAtendimento.atendimento.listColheita != null)
                {
                    // This only sets excluido; the record itself stays in the list.
                    var colheita = RegraAtendimento.atendimento.listColheita.Where(s => s.idColheita == idColheita).FirstOrDefault();
                    found = (colheita != null);
                    if (found)
                        colheita.excluido = true;
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(found, found ? null : msg_nao_encontrado);
        }

        /// <summary>
        /// Production equals productivity times area, formatted by ToKG. For example, area "2" and
        /// productivity "3000" give 6000. Returns null if either text is null or empty, or does
        /// not convert to a decimal.
        /// </summary>
        public static string AtualizaProducao(string areaColheitaTxt, string produtividadeColheitaTxt)
        {
            if (!string.IsNullOrEmpty(areaColheitaTxt) && !string.IsNullOrEmpty(produtividadeColheitaTxt))
            {
                decimal? area = areaColheitaTxt.ToDecimal();
                decimal? produtividade = produtividadeColheitaTxt.ToDecimal();
                if (area.HasValue && produtividade.HasValue)
                {
                    decimal producao = produtividade.Value * area.Value;
                    return producao.ToKG();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns, formatted by ToMetros, the property's cultivable area left after the typed area
        /// and the area already harvested in the safra; 0 with a plan, without a property or when
        /// nothing is left.
        /// </summary>
        public static string PreencheAreaColheita(PlanoPlantio planoPlantioSelecionado,
                                                          VinculoImobiliario propriedadeSelecionado,
                                                          Safra safraSelecionado, 
                                                          long idParceiro,
                                                          long? idColheita,
                                                          string areaColheitaTxt)
        {
            decimal areaCultivavelDoProdutor = 0.0M;

            if (planoPlantioSelecionado == null)
            {
                decimal areaColhida = 0.0M;

                if (propriedadeSelecionado != null)
                {
                    if (safraSelecionado != null)
                        areaColhida = colheitaRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.descricao.Substring(0, 5), idParceiro, idColheita, propriedadeSelecionado.idPropriedade);

                    // Example: a typed area of 30 plus 20 already harvested gives 50. With 100
                    // cultivable from the next line, 100 > 50, so 50 is returned. With 100
                    // cultivable and 100 used, the condition fails and the result stays 0.
                    decimal areaTotalUtilizada = areaColheitaTxt.ToDecimal().GetValueOrDefault() + areaColhida;
                    decimal areaCultivavelUsada = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro, propriedadeSelecionado.idPropriedade);
                    if (areaCultivavelUsada > areaTotalUtilizada)
                    {
                        areaColhida = 0.0M;

                        if (safraSelecionado != null)
                            areaColhida = colheitaRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.descricao.Substring(0, 5), idParceiro, idColheita);

                        decimal areaTotalUtilizada2 = areaColheitaTxt.ToDecimal().GetValueOrDefault() + areaColhida;
                        decimal areaCultivavelAUsar = areaCultivavelUsada - areaTotalUtilizada;
                        areaCultivavelDoProdutor = areaCultivavelAUsar;
                    }
                }
            }

            return areaCultivavelDoProdutor.ToMetros();
        }

        /// <summary>
        /// Reports the free cultivable area. With both property and safra, it is the property's
        /// area minus the area used in that safra on that property. With a safra only, it is the
        /// producer's total minus the area used across all properties. With no safra, it is the
        /// producer's total. Unlike PreencheAreaColheita, the result is not clamped and can be
        /// negative.
        /// </summary>
        public static string InformaAreaCultivavelDoProdutor(Propriedade propriedadeSelecionado, 
                                                             Safra safraSelecionado,
                                                             long idParceiro,
                                                             long? idColheita)
        {
            decimal areaCultivavelDoProdutor;

            if (propriedadeSelecionado != null && safraSelecionado != null)
                areaCultivavelDoProdutor = propriedadeRep.findAreaCultivavelDaPropriedade(idParceiro, propriedadeSelecionado.idPropriedade) -
                                           colheitaRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.descricao.Substring(0, 5), idParceiro, idColheita, propriedadeSelecionado.idPropriedade);
            else if (safraSelecionado != null)
                areaCultivavelDoProdutor = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro) -
                                           colheitaRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, safraSelecionado.descricao.Substring(0, 5), idParceiro, idColheita);
            else
                areaCultivavelDoProdutor = propriedadeRep.findAreaCultivavelDoProdutor(idParceiro);

            return areaCultivavelDoProdutor.ToMetros();
        }

        /// <summary>
        /// Checks only that the typed area is above zero; empty or non-numeric text converts to 0
        /// and fails. Returns the error text, or an empty string when the area is valid.
        /// </summary>
        public static string ValidaAreaColheita(Safra safraSelecionado, 
                                       VinculoImobiliario propriedadeSelecionado, 
                                       PlanoPlantio planoCultivoSelecionado,                    
                                       string areaColheitaTxt,
                                       long? idColheita,
                                       long idParceiro)
        {
            decimal areaColhida = areaColheitaTxt.ToDecimal().GetValueOrDefault();

            if (areaColhida <= 0.0M)
                return String.Format("A área colhida: {0} deve ser maior que 0 (zero)", areaColhida.ToMetros());

            return "";
        }

        /// <summary>
        /// Saves straight through the repository and returns its result. It does not touch
        /// listColheita and lacks the exception handling of SalvarOuAtualizar; novo defaults to
        /// true.
        /// </summary>
        public static bool SalvarOuAtualizarViaFluxoDeAtividade(Colheita colheita, bool? novo = true)
        {
            return colheitaRep.Salvar(colheita, novo);
        }
    }
}
