/*
 * Android screen that lists the evaluations applied to one machine, newest first, opens a tapped
 * one in a detail screen, and creates a new one from the insert menu action. OnCreate reads the
 * machine and product ids from string intent extras, loads the list through the DAO and wires item
 * clicks; any return from the detail screen reloads the list. Before creating, the insert action
 * checks configuration rules against the shared static RegraMaquina and RegraParceiro state: a
 * required chassis, and required document categories among the machine's non-deleted images. It
 * then asks for confirmation, resolves the product's evaluation configurator, picks the evaluator
 * code and saves the new evaluation.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.maquinaimagem;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.maquinaimagem;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Locations;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.maquina;
using CRM.DAO.utils;
using DCConfiguracao = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaHorimetroMaquinaActivity")]
    public class ConsultaAvaliacoesMaquinaActivity : CRMActivity
    {
        /// <summary>
        /// Parsed from string extras; Convert.ToInt64 turns a missing (null) extra into 0.
        /// </summary>
        private long IdMaquina;
        private long IdProduto;
        private CRM.DAO.dao.AvaliacaoMaquinaAplicadaDAO avaliacaoDAO = new AvaliacaoMaquinaAplicadaDAO();
        /// <summary>
        /// Keeps the unsorted list from the last load; the insert action reads its Vigente flags,
        /// while the adapter gets a sorted copy.
        /// </summary>
        private List<AvaliacaoMaquinaAplicada> listMaquinaAvaliacoes = new List<AvaliacaoMaquinaAplicada>();
        /// <summary>
        /// Both view properties run FindViewById on every access, so they only work after
        /// SetContentView.
        /// </summary>
        ListView ovLV_AvaliacoesMaquina => FindViewById<ListView>(Resource.Id.LV_AvaliacoesMaquina);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
        private AvaliacaoMaquinaAplicada AvaliacaoMaquina;
        private IMaquinaImagemRepository _repMaquinaImagem = MaquinaImagemRepository.Instance;

        public ConsultaAvaliacoesMaquinaActivity() : base(Resource.String.lb_consulta_avaliacoes_maquina, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, the layout, id parsing and list load are all
            // skipped.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.consulta_manutencao_horimetroAvaliacoesMaquina);

            IdMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            IdProduto = Convert.ToInt64(Intent.GetStringExtra("idProduto"));
            preencheListAvaliacoesMaquina();

            ovLV_AvaliacoesMaquina.ItemClick += OvLV_AvaliacoesMaquina_ItemClick;
        }

        public void preencheListAvaliacoesMaquina()
        {
            // The empty layout and the list are toggled by count; the adapter receives a copy
            // ordered by DataHoraCadastro descending.
            listMaquinaAvaliacoes = avaliacaoDAO.GetMaquinaAvaliacoes(Convert.ToInt64(IdMaquina));
            if (listMaquinaAvaliacoes.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_AvaliacoesMaquina.Adapter = new MaquinaAvaliacoesAdapter(this, listMaquinaAvaliacoes.OrderByDescending(s => s.DataHoraCadastro).ToList());
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        private void OvLV_AvaliacoesMaquina_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item comes from the adapter, so the position refers to the sorted order, not to
            // listMaquinaAvaliacoes.
            AvaliacaoMaquina = e.Parent.GetItemAtPosition(e.Position).Cast<AvaliacaoMaquinaAplicada>();
            Intent detalhe = new Intent(this, typeof(AvaliacaoDeMaquinaUsadaPrincipalActivity));
            // Both the id and the visualizar flag travel as strings.
            detalhe.PutExtra("idAvaliacaoMaquinaAplicada", AvaliacaoMaquina.IDAvaliacaoMaquinaAplicada.ToString());
            detalhe.PutExtra("visualizar", "1");
            // Opened with request code 2; OnActivityResult reloads without checking the code.
            DroidUtils.AbreActivity(detalhe, 2, null);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads for any request code and result, including cancellation, so edits in the
            // detail screen show up on return.
            preencheListAvaliacoesMaquina();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            var menuInflater = MenuInflater;
            menuInflater.Inflate(Resource.Menu.consulta_padrao, menu);
            var menuSave = menu.FindItem(Resource.Id.menu_insert);
            // The insert item is forced visible whatever the inflated menu declares.
            menuSave.SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;
            if (itemId == Resource.Id.menu_insert)
            {
                // Only the exact value "1" enables the chassis check; any other value, including
                // null, skips it.
                var ObrigaInformarChassiAvaliacaoMaquina = ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.OBRIGA_INFORMAR_CHASSI_AVALIACAO_MAQUINA, null);

                if (ObrigaInformarChassiAvaliacaoMaquina == "1" &&
                    string.IsNullOrEmpty(RegraMaquina.maquina.chassi))
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msg_parceiro_chassi_eh_obrigatorio, DCMessagePosition.Center);

                    return base.OnOptionsItemSelected(item);
                }
                var configuracaoBO = new ConfiguracoesBO();
                var configuaracaoValor = configuracaoBO.GetConfiguracao(DCConfiguracao.PARCEIRO_MAQUINARIO_CATEGORIA_DOCUMENTO, null);
                // A comma-separated id list, e.g. "3,7" becomes [3, 7]; a null or empty value
                // yields an empty list and the category check is skipped.
                var listaIdCodigoCategoria =
                    configuaracaoValor.Valor is not null && configuaracaoValor.Valor != ""
                        ? configuaracaoValor.Valor.Split(',').ToList().Select(x => Convert.ToInt64(x)).ToList()
                        : new List<long>();
                if (listaIdCodigoCategoria.Any())
                {
                    // Images are lazily loaded from the repository into the shared partner's
                    // machine entry the first time, so later checks reuse them.
                    if (RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == this.IdMaquina).FirstOrDefault().listImagensMaquina == null)
                    {
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == this.IdMaquina).FirstOrDefault().listImagensMaquina = _repMaquinaImagem.GetMaquinaImagemsPorID(this.IdMaquina);
                    }
                    // Holds the categories present on non-deleted images; images without a
                    // category are ignored, so the ?? 0 fallback is never reached.
                    var listaIDCategoiaDoMaquinario = new HashSet<long>();

                    foreach (var imagem in RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == this.IdMaquina).First().listImagensMaquina
                        .Where(x => !x.excluido))
                    {
                        if (imagem.IDCategoriaDocumentos != null)
                        {
                            listaIDCategoiaDoMaquinario.Add(imagem.IDCategoriaDocumentos ?? 0);
                        }

                    }

                    // Every configured category must be present. Example: required [3, 7] with
                    // images in {3} fails on 7, shows the message and stops before the
                    // confirmation.
                    foreach (var Categoria in listaIdCodigoCategoria)
                    {
                        if (!listaIDCategoiaDoMaquinario.Where(x => x == Categoria).Any())
                        {
                            DCUtils.MostraMensagem(string.Empty, TZ.MSG_PARCEIRO_MAQUINARIO_CATEGORIA_DOCUMENTOS(), DCMessagePosition.Center);
                            return base.OnOptionsItemSelected(item);
                        }
                    }
                }
                // An evaluation with Vigente "SIM" only changes the confirmation text; the user
                // can still proceed.
                bool isAnalise = false;
                if (listMaquinaAvaliacoes.Any(x => x.Vigente == "SIM")){
                    isAnalise = true;
                }
                // The confirm handler is async and catches its own exceptions; the cancel handler
                // does nothing.
                abreConfirmacao(Resource.String.lb_msg_atencao, isAnalise ? Resource.String.msg_parceiro_avaliacaomaquina_existeanalise : Resource.String.msg_parceiro_avaliacaomaquina_desejaconfirmar, async (s1, e1) =>
                {
                    try
                    {
                        var idconfigurador = avaliacaoDAO.ObterConfiguradorAvaliacao(Convert.ToInt64(IdProduto));
                        // An id of 0 means the product has no evaluation configurator, so nothing
                        // is created.
                        if (idconfigurador == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.msg_parceiro_eh_necessario_configiguradormaquina_avaliacao, DCMessagePosition.Center);
                            return;
                        }

                        var configuradorBO = new ConfiguradorAvaliacaoBO();
                        ConfiguradorAvaliacao configurador = await configuradorBO.GetAsync((long)idconfigurador);

                        // Evaluator code defaults to 1, becomes 2 when commercial order is 1, and
                        // 3 when financial order is 1; the financial check runs last, so
                        // commercial 1 with financial 1 gives 3.
                        int codAvaliador = 1;
                        if (configurador.OrdemAvaliacaoComercial == 1)
                        {
                            codAvaliador = 2;
                        }
                        if (configurador.OrdemAvaliacaoFinanceira == 1)
                        {
                            codAvaliador = 3;
                        }
                        // The partner id comes from the shared RegraParceiro state rather than
                        // from the intent.
                        AvaliacaoMaquinaAplicada avaliacao = new AvaliacaoMaquinaAplicadaDAO().GravarAvaliacoesNew(Convert.ToInt64(IdMaquina), Convert.ToInt64(idconfigurador), RegraParceiro.parceiro.idParceiro, codAvaliador);

                        // A null result skips the toast, but the list is still reloaded.
                        if (avaliacao != null)
                        {
                            Toast.MakeText(this, string.Format(GetString(Resource.String.msg_parceiro_avaliacaomaquina_gravar_avaliacao), avaliacao.Codigo), ToastLength.Long).Show();
                        }

                        this.preencheListAvaliacoesMaquina();
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }
                }, (s1, e1) => { });

                
            }
            // Reached for every item, including insert after the dialog is shown or a check fails.
            return base.OnOptionsItemSelected(item);
        }
    }
}
