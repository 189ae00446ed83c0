/*
 * Feeds a list with the history entries of an activity-flow follow-up, showing each entry as a
 * title header, a subtitle header or a detail row with an icon and edit/delete buttons. GetView
 * picks the row shape from the item's fields and wires the detail buttons to EditarAtividades and
 * ExcluirAtividades. Editing looks up the follow-up link record for the activity kind and starts
 * the matching screen, passing the ids as intent extras. Deleting asks for confirmation, looks up
 * the same link and deletes through a helper for that kind, most of which use their own database
 * transaction. It then asks the owning screen to refill itself through PreencheTela.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.App;
using com.pelnedex.crm.com.pelnedex.crm.adapters;

using CRM.Entidades.container;
using CRM;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    public class FluxoDeAtividadeAcompanhamentoHistoricoAdapter : ArrayAdapter<ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico>
    {

        /// <summary>
        /// Holds the views of one inflated row so the rest of GetView can set text and visibility
        /// without more lookups; it derives from Java.Lang.Object so it can be stored in the row's
        /// Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_Titulo;
            public TextView ovTXT_SubTitulo;
            public TextView ovTXT_Usuario;
            public TextView ovTXT_Atividade;
            public TextView ovTXT_Acao;
            public TextView ovBTN_IconeAtividade;
            public TextView ovBTN_Editar;
            public TextView ovBTN_Excluir;
            /// <summary>
            /// The title, subtitle and detail rows are alternative shapes of one entry, and GetView
            /// shows only one of them; the button row belongs to the detail shape.
            /// </summary>
            public TableRow ovTR_Titulo;
            public TableRow ovTR_SubTitulo;
            public TableRow ovTR_Detalhes;
            public TableRow ovTR_Botoes;
        }

        /// <summary>
        /// Owning screen, used to inflate rows, open the confirmation dialog, start edit screens
        /// and reload the list through PreencheTela after a delete.
        /// </summary>
        private global::com.pelnedex.crm.activities.fluxodeatividadeacompanhamento.FluxoDeAtividadeAcompanhamentoHisoricoActivity context;

        /// <summary>
        /// The same list instance handed to the base adapter in the constructor; Count and GetView
        /// read from it, so it must hold the same entries, in the same order, as the data the list
        /// view is shown.
        /// </summary>
        private List<ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico> itens { get; set; }

        /// <summary>
        /// Shared business object that returns the follow-up link record for an activity, given a
        /// name pair for the activity kind and the activity id; edit and delete both start from it.
        /// </summary>
        CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoAtividadeBO fluxodeAtividadeBO = new CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoAtividadeBO();

        /// <summary>
        /// SimpleListItem1 only satisfies the base constructor; the rows actually shown come from
        /// the custom layout inflated in GetView.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoHistoricoAdapter(global::com.pelnedex.crm.activities.fluxodeatividadeacompanhamento.FluxoDeAtividadeAcompanhamentoHisoricoActivity context, List<ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Items go to the base adapter first and then to itens, so Count, which reads itens,
        /// includes them; an element that is not a history container makes Cast throw
        /// InvalidCastException during AddRange, after the base call has already run.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico>());
        }

        /// <summary>
        /// Count comes from itens rather than from the base adapter, so GetView receives positions
        /// from 0 to itens.Count - 1.
        /// </summary>
        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }


        /// <summary>
        /// The position doubles as the row id, so ids change whenever entries are inserted or
        /// removed above a row.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Only opens the confirmation dialog and returns; the deletion itself runs in the
        /// positive-button callback once the user confirms.
        /// </summary>
        private async Task ExcluirAtividades(ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico itemHistorico)
        {
            context.abreConfirmacao(Resource.String.appTituloConfirmacao, Drarator.Commom.TZ.MSG_CONFIRMA_EXCLUIR_ITEM ,
                async delegate (object s1, Android.Content.DialogClickEventArgs e1)
                    {
                        // The progress dialog covers the lookup and the delete, and the finally
                        // block dismisses it whether or not they throw.
                        var tpd = new global::com.pelnedex.crm.utils.componentes.TransparentProgressDialog(this.context, global::com.pelnedex.crm.Resource.Style.AppThemeFormularioNovoRegistroMeuCrm);
                        tpd.Show();
                        try
                        {
                            ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados = null;

                            // Each case looks up the link record with the name pair for its kind
                            // and the activity id; IDAtividade.Value throws
                            // InvalidOperationException when the id is null. Kinds with no case
                            // here, such as Nenhum or Inclusao, delete nothing but still reach the
                            // screen refresh below.
                            switch (itemHistorico.Atividade)
                            {
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO", itemHistorico.IDAtividade.Value);
                                    // The delete helpers report their own failures, roll back and
                                    // return false, so their results are not needed here and the
                                    // refresh below runs in either case.
                                    await ExcluirPlantioAsync(dados);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Preplantio:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO", "IDPREPLANTIO", itemHistorico.IDAtividade.Value);
                                    // Pre-planting is deleted by its activity id through
                                    // PrePlantioBO rather than through a transactional helper; a
                                    // RegraNegocioException from it is shown by the handler below.
                                    new CRM.Regras.regras.PrePlantioBO().Excluir(itemHistorico.IDAtividade.Value);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA", itemHistorico.IDAtividade.Value);
                                    await ExcluirVistoriaAsync(dados);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.OcorrenciaIdentificada:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA", itemHistorico.IDAtividade.Value);
                                    await ExcluirOcorrenciaAsync(dados);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.RecomendacaoDefensivo:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO", "IDRECOMENDACAO", itemHistorico.IDAtividade.Value);
                                    await ExcluirRecomendacaoAsync(dados);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA", itemHistorico.IDAtividade.Value);
                                    await ExcluirColheitaAsync(dados);

                                    break;
                                case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:

                                    dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", itemHistorico.IDAtividade.Value);
                                    await ExcluirServicoAsync(dados);

                                    break;
                            }
                        }
                        catch (CRM.Regras.exception.RegraNegocioException ex)
                        {
                            // Only business-rule exceptions are caught and shown; any other
                            // exception leaves the callback after the finally block and skips the
                            // refresh.
                            global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }

                        // Reloads the list so a deleted entry disappears; it runs after a delete,
                        // after a shown business-rule error and when no kind matched.
                        context.PreencheTela();
                    },
                    delegate (object s1, Android.Content.DialogClickEventArgs e1)
                    {
                        // The negative button does nothing beyond the dialog closing.
                        return;
                    });
        }

        /// <summary>
        /// Deletes a planting only when no activity exists under the follow-up's key of IDSafra,
        /// IDParceiro, IDPropriedade and IDTalhaoFisico. The planting is found by the link's
        /// IDChave, and a commit happens only after a successful repository delete. Any exception
        /// rolls back and returns false.
        /// </summary>
        private async Task<bool> ExcluirPlantioAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            // The using block disposes the transaction object after the commit or rollback inside
            // it.
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {

                    // The follow-up is read by the link's IDFluxoDeAtividadeAcompanhamento through
                    // a business object built without TransactionDB, while the activity check
                    // below runs on the transaction.
                    var f = await new CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoBO().GetAsync(dados.IDFluxoDeAtividadeAcompanhamento.Value);
                    // If even one activity is found for that key, Count is 1, so the exception is
                    // thrown. The catch then rolls back, and the planting is left in place.
                    if (new CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoBO(TransactionDB).GetTodasAtividadesDaChaveAsync(f.IDSafra.Value, f.IDParceiro, f.IDPropriedade.Value, f.IDTalhaoFisico).Count > 0)
                    {
                        throw new Exception(Drarator.Commom.TZ.MSG_PLANTIO_EXISTEM_REGISTROS_POSTERIORES());
                    }
                    else
                    {
                        // A false return from the repository becomes an exception, so it takes the
                        // same report-and-rollback path as any other failure.
                        if (!PlantioColheitaRepository.Instance.deletePlantio(dados.IDChave.Value))
                        {
                            throw new Exception("Erro ao Excluir Plantio!");
                        }
                        else
                        {
                            TransactionDB.Commit();
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is handed to EnviaInsights and its message shown, so failures
                    // reach the user here and never reach the RegraNegocioException handler in
                    // ExcluirAtividades.
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    // The rollback comes after the message is shown and undoes whatever ran on
                    // this transaction before the failure.
                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Same transaction pattern as the planting delete, without any precondition: the
        /// inspection named by the link's IDChave is deleted, then committed. With no await inside,
        /// the method runs synchronously and returns an already completed task.
        /// </summary>
        private async Task<bool> ExcluirVistoriaAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {
                    if (!VistoriaRepository.Instance.Excluir(dados.IDChave.Value))
                    {
                        throw new Exception("Erro ao Excluir Vistoria!");
                    }
                    else
                    {
                        TransactionDB.Commit();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Deletes the identified occurrence named by the link's IDChave inside its own
        /// transaction; a false result or any exception is shown and rolled back, returning false.
        /// </summary>
        private async Task<bool> ExcluirOcorrenciaAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {
                    if (!OcorrenciaIdentificadaRepository.Instance.Excluir(dados.IDChave.Value))
                    {
                        throw new Exception("Erro ao Excluir Ocorrência Identificada!");
                    }
                    else
                    {
                        TransactionDB.Commit();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Deletes the recommendation named by the link's IDChave inside its own transaction, with
        /// the same commit, rollback and message handling as the other helpers.
        /// </summary>
        private async Task<bool> ExcluirRecomendacaoAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {
                    if (!RecomendacaoRepository.Instance.Excluir(dados.IDChave.Value))
                    {
                        throw new Exception("Erro ao Excluir Recomendação!");
                    }
                    else
                    {
                        TransactionDB.Commit();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Deletes the harvest through the same repository as plantings, but without the check for
        /// later activities that the planting delete performs.
        /// </summary>
        private async Task<bool> ExcluirColheitaAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {

                    if (!PlantioColheitaRepository.Instance.deleteColheita(dados.IDChave.Value))
                    {
                        throw new Exception("Erro ao Excluir Colheita!");
                    }
                    else
                    {
                        TransactionDB.Commit();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Deletes the service record named by the link's IDChave inside its own transaction,
        /// committing only when the repository reports success.
        /// </summary>
        private async Task<bool> ExcluirServicoAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados)
        {
            using (var TransactionDB = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                TransactionDB.BeginTransaction();

                try
                {

                    if (!ServicoAtendimentoRepository.Instance.deleteServicoAtendimento(dados.IDChave.Value))
                    {
                        throw new Exception("Erro ao Excluir Serviço!");
                    }
                    else
                    {
                        TransactionDB.Commit();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(ex);
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(String.Empty, ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);

                    TransactionDB.Rollback();
                    return false;

                }
            }
        }

        /// <summary>
        /// Opens the edit screen for the entry's activity kind. Each case picks the screen, looks
        /// up the follow-up link and adds the activity id under the key that screen reads. The
        /// common follow-up ids from the link are then added before the screen is started.
        /// </summary>
        private async Task EditarAtividades(ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico itemHistorico)
        {
            // The progress dialog covers the lookups and the start call and is dismissed in the
            // finally block.
            var tpd = new global::com.pelnedex.crm.utils.componentes.TransparentProgressDialog(this.context, global::com.pelnedex.crm.Resource.Style.AppThemeFormularioNovoRegistroMeuCrm);
            tpd.Show();

            try
            {
                // Starts as an empty intent; only a matched kind replaces it with one aimed at a
                // screen.
                Intent intent = new Intent();

                ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem dados = null;

                switch (itemHistorico.Atividade)
                {
                    // Extra keys are case-sensitive and differ between screens ("IDPrePlantio"
                    // here, "idPlantio" below), so each must match exactly what the receiving
                    // screen reads.
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Preplantio:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.preplantio.PrePlantioActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO", "IDPREPLANTIO", itemHistorico.IDAtividade.Value);
                        intent.PutExtra("IDPrePlantio", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.plantio.PlantioActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO", itemHistorico.IDAtividade.Value);
                        intent.PutExtra("idPlantio", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.vistoria.VistoriaActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA", itemHistorico.IDAtividade.Value);
                        intent.PutExtra("idVistoria", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.OcorrenciaIdentificada:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.ocorrenciaidentificada.OcorrenciaIdentificadaActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA", itemHistorico.IDAtividade.Value);
                        intent.PutExtra("idOcorrenciaIdentificada", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.RecomendacaoDefensivo:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.recomendacao.RecomendacaoActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO", "IDRECOMENDACAO", itemHistorico.IDAtividade.Value);
                        // Recommendation and service screens also need the partner, so the
                        // follow-up record is loaded by the link's
                        // IDFluxoDeAtividadeAcompanhamento. When IDParceiro has no value, the cast
                        // to long? plus ?? sends -1 as "idParceiro".
                        var recomendacaoFluxo = await new CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoBO().GetAsync(dados.IDFluxoDeAtividadeAcompanhamento.Value);
                        var idParceiro = (long?)recomendacaoFluxo.IDParceiro;
                        intent.PutExtra("idParceiro", idParceiro ?? -1L);
                        intent.PutExtra("idRecomendacao", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.colheita.ColheitaActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA", itemHistorico.IDAtividade.Value);
                        intent.PutExtra("idColheita", itemHistorico.IDAtividade.Value);

                        break;
                    case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:
                        intent = new Intent(this.context, typeof(global::com.pelnedex.crm.activities.servicoatendimento.ServicoAtendimentoActivity));

                        dados = fluxodeAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", itemHistorico.IDAtividade.Value);
                        // Same partner lookup as for recommendations; a missing IDParceiro is sent
                        // as -1.
                        var servicoAtendimentoFluxo = await new CRM.Regras.regras.FluxoDeAtividadeAcompanhamentoBO().GetAsync(dados.IDFluxoDeAtividadeAcompanhamento.Value);
                        var idParceiroSA = (long?)servicoAtendimentoFluxo.IDParceiro;
                        intent.PutExtra("idParceiro", idParceiroSA ?? - 1L);
                        intent.PutExtra("idServico", itemHistorico.IDAtividade.Value);

                        break;
                }

                // Link ids shared by every kind. IDPlantio and IDFluxoDeAtividadeEtapa are added
                // only when present, and IDFluxoDeAtividadeAcompanhamento.Value throws when that
                // id is null. For a planting, "IDPlantio" and "idPlantio" are distinct keys, so
                // both may be set.
                if (dados != null)
                {
                    if (dados.IDPlantio != null)
                        intent.PutExtra("IDPlantio", dados.IDPlantio.Value);

                    if (dados.IDFluxoDeAtividadeEtapa != null)
                        intent.PutExtra("IDFluxoDeAtividadeEtapa", dados.IDFluxoDeAtividadeEtapa.Value);

                    intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", dados.IDFluxoDeAtividadeAcompanhamento.Value);
                }

                // Request code 0; any result comes back to the owning screen, not to this adapter.
                context.StartActivityForResult(intent, 0);
            }
            catch (CRM.Regras.exception.RegraNegocioException ex)
            {
                // Only business-rule exceptions are shown here; other exceptions propagate after
                // the progress dialog is dismissed.
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.BOTTOM);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Builds the row for one history entry: inflates the row layout, caches its views in a
        /// holder, picks one of the three shapes from Titulo and SubTitulo, and for detail rows
        /// sets texts, the icon and the edit/delete handlers.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {

            // Reads from itens, which is what Count reports, so position is always within itens.
            ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico item = this.itens[position];
            ViewHolder holder;
            {
                // The row layout is inflated with no parent, its views are looked up once into the
                // holder, and the holder is kept in the row's Tag.
                convertView = context.LayoutInflater.Inflate(
                                                                        global::com.pelnedex.crm.Resource.Layout.rowFluxodeAtividadeAcompanhamentoHistorico,
                                                                        null);
                holder = new ViewHolder();

                holder.ovTR_Titulo = convertView.FindViewById<TableRow>(global::com.pelnedex.crm.Resource.Id.iff_trTitulo);
                holder.ovTR_SubTitulo = convertView.FindViewById<TableRow>(global::com.pelnedex.crm.Resource.Id.iff_tQrSubTitulo);
                holder.ovTR_Detalhes = convertView.FindViewById<TableRow>(global::com.pelnedex.crm.Resource.Id.iff_tQrDetalhes);
                holder.ovTR_Botoes = convertView.FindViewById<TableRow>(global::com.pelnedex.crm.Resource.Id.iff_trBotoes);

                holder.ovBTN_Editar = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_btnEditar);
                holder.ovBTN_Excluir = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_btnExcluir);

                holder.ovTXT_Titulo = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_TXT_Titulo);
                holder.ovTXT_SubTitulo = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_TXT_SubTitulo);
                holder.ovTXT_Usuario = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_TXT_Usuario);
                holder.ovTXT_Atividade = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_TXT_Atividade);
                holder.ovTXT_Acao = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_TXT_Acao);
                holder.ovBTN_IconeAtividade = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.iff_IconeAtividade);

                convertView.Tag = holder;
            }

            //Identifica qual célula Visual Exibir de acordo com a atividade a ser exibida
            if (item.Titulo != null && item.Titulo != "")
            {
                // A non-empty Titulo wins; for example, Titulo "" with SubTitulo "Lote" gives the
                // subtitle shape. The header shapes leave the button row as the layout defines it
                // and attach no button handlers.
                holder.ovTR_Titulo.Visibility = ViewStates.Visible;
                holder.ovTR_SubTitulo.Visibility = ViewStates.Gone;
                holder.ovTR_Detalhes.Visibility = ViewStates.Gone;

                holder.ovTXT_Titulo.Text = item.Titulo;
            }
            else if (item.SubTitulo != null && item.SubTitulo != "")
            {
                holder.ovTR_Titulo.Visibility = ViewStates.Gone;
                holder.ovTR_SubTitulo.Visibility = ViewStates.Visible;
                holder.ovTR_Detalhes.Visibility = ViewStates.Gone;

                holder.ovTXT_SubTitulo.Text = item.SubTitulo;
            }
            else
            {
                holder.ovTR_Titulo.Visibility = ViewStates.Gone;
                holder.ovTR_SubTitulo.Visibility = ViewStates.Gone;
                holder.ovTR_Detalhes.Visibility = ViewStates.Visible;
                holder.ovTR_Botoes.Visibility = ViewStates.Visible;

                // Shows the entry time in the current culture's short time format, then " - " and
                // the user.
                holder.ovTXT_Usuario.Text = $"{item.DataHora.ToShortTimeString()} - {item.Usuario}";

                // Default icon and left padding, replaced below by the operation or the activity
                // kind.
                string nomeIcone = "clock-o";
                holder.ovBTN_IconeAtividade.SetPadding(40, 40, 0, 0);

                if (item.Atividade != null && item.Atividade != CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Nenhum)
                {
                    // With a linked activity, Inclusao shows the TXT_INCLUSAO text and every other
                    // kind its enum description, while the action line shows the operation's
                    // description.
                    holder.ovTXT_Atividade.Text = item.Atividade == CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Inclusao ? Drarator.Commom.TZ.TXT_INCLUSAO(): item.Atividade.GetEnumDescription().ToString();
                    holder.ovTXT_Acao.Text = item.Operacao.GetEnumDescription().ToString();
                }
                else
                {
                    //Se for sem atividades vinculadas exibe somente a operação (não exibe a atividade)
                    holder.ovTXT_Acao.Text = "";
                    holder.ovTXT_Atividade.Text = item.Operacao.GetEnumDescription();
                    // Without a linked activity the operation takes the activity line, the action
                    // line is emptied, and the icon follows the operation: Alterar gives "check",
                    // Rollback gives "rotate-left", anything else "clock-o".
                    holder.ovBTN_IconeAtividade.SetPadding(50, 40, 0, 0);

                    switch (item.Operacao)
                    {
                        case CRM.Entidades.enums.FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Alterar:
                            nomeIcone = "check";
                            break;
                        case CRM.Entidades.enums.FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Rollback:
                            nomeIcone = "rotate-left";
                            break;

                        default:
                            nomeIcone = "clock-o";
                            break;

                    }

                    // Writes to the item itself, so the button row is hidden further down and
                    // stays hidden whenever this entry is drawn again.
                    item.ExibeBotoes = false; //sempre zera o exibe botões quando for sem atividade vinculada
                }

                // Repeats the linked-activity test so the kind's icon overrides the default.
                // RecomendacaoDefensivo and unmatched kinds widen the left padding to 50, and the
                // others keep the 40 set above.
                if (item.Atividade != null && item.Atividade != CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Nenhum)
                {
                    if (item.Atividade != null)
                    {
                        switch (item.Atividade)
                        {
                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Preplantio:
                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                                nomeIcone = "leaf";
                                break;

                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                                nomeIcone = "list-ul";
                                break;

                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.OcorrenciaIdentificada:
                                nomeIcone = "exclamation-triangle";
                                break;

                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:
                                nomeIcone = "wrench";
                                break;


                            case CRM.Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.RecomendacaoDefensivo:
                                nomeIcone = "file-text-o";
                                holder.ovBTN_IconeAtividade.SetPadding(50, 40, 0, 0);
                                break;

                            default:
                                nomeIcone = "clock-o";
                                holder.ovBTN_IconeAtividade.SetPadding(50, 40, 0, 0);
                                break;
                        }
                    }
                }

                // The icon name is turned into text by FAUtil.GetCheatSheet and drawn with the
                // Font Awesome font loaded through Typefaces.get, in gray at 15 points and
                // centered.
                holder.ovBTN_IconeAtividade.Text = global::com.pelnedex.crm.arquitetura.cm.geral.FAUtil.GetCheatSheet(nomeIcone);
                holder.ovBTN_IconeAtividade.SetTypeface(global::com.pelnedex.crm.utils.Typefaces.get(this.context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                holder.ovBTN_IconeAtividade.SetTextColor(Color.Gray);
                holder.ovBTN_IconeAtividade.SetTextSize(Android.Util.ComplexUnitType.Pt, 15);
                holder.ovBTN_IconeAtividade.TextAlignment = TextAlignment.Center;

                // The button row was made visible above, so it is hidden here when ExibeBotoes is
                // false, which includes every entry without a linked activity.
                if (!item.ExibeBotoes)
                {
                    holder.ovTR_Botoes.Visibility = ViewStates.Gone;
                }

                // Each handler captures this row's item, so edit and delete act on the entry
                // shown. Because the row is inflated afresh on each call, each button gets only
                // the handlers for its own item.
                holder.ovBTN_Editar.Click += async delegate (object sender, EventArgs e)
                {
                    await EditarAtividades(item);
                };

                holder.ovBTN_Excluir.Click += async delegate (object sender, EventArgs e)
                {
                    await ExcluirAtividades(item);
                };
            }

            // Returns the newly built row for the list view to display at this position.
            return convertView;
        }
    }
}
