using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Regras.regras;
using Drarator.Commom;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.preplantio
{
    /// <summary>
    /// Pre-planting form of the current visit: season, property, plot, previous crop, application
    /// date and note. A new record is made when no IDPrePlantio extra (or -1) arrives; an existing
    /// one can be removed or get images (ConsultaPrePlantioImagemActivity). Opened by
    /// ConsultaPrePlantioActivity and by the activity-flow adapters.
    /// </summary>
    [Activity(Label = "PrePlantioActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PrePlantioActivity : CRMActivity
    {
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        private CustomFormEditText ovTXT_Talhao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Talhao);
        private CustomFormEditText ovTXT_CulturaAnterior => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CulturaAnterior);
        private CustomFormEditText ovTXT_DataAplicacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataAplicacao);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);

        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private PrePlantio prePlantio;
        private long IDParceiro;

        public PrePlantioActivity() : base(Resource.Layout.CrmLayout, string.Empty)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_preplantio);

            IDParceiro = Convert.ToInt64(RegraAtendimento.atendimento?.idParceiro);
            long IDPrePlantio = Intent.GetLongExtra("IDPrePlantio", -1);
            prePlantio = IDPrePlantio > 0 ? new PrePlantioBO().Get(IDPrePlantio) : null;
            if (prePlantio == null)
                prePlantio = new PrePlantio() { IDAtendimento = Convert.ToInt64(RegraAtendimento.atendimento?.idAtendimento), IDUsuario = Contexto.Instance.IDUsuario, DataHoraCadastro = DateTime.Now };

            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            PreencheTela();

            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Propriedade.Click += OvTXT_Propriedade_Click;
            ovTXT_Talhao.Click += OvTXT_Talhao_Click;
            ovTXT_CulturaAnterior.Click += OvTXT_CulturaAnterior_Click;
            ovTXT_DataAplicacao.Click += OvTXT_DataAplicacao_Click;
        }

        private void PreencheTela()
        {
            if (prePlantio.IDSafra.HasValue)
                ovTXT_Safra.Text = new SafraBO().Get(prePlantio.IDSafra.Value, false)?.Descricao;
            if (prePlantio.IDVinculoImobiliario.HasValue)
                ovTXT_Propriedade.Text = new PropriedadeBO().GetListPorParceiro(IDParceiro, null, false, false, false, true)
                    .FirstOrDefault(p => p.vi_idVinculoImobiliario == prePlantio.IDVinculoImobiliario)?.DescricaoLocal;
            if (prePlantio.IDTalhaoFisico.HasValue)
                ovTXT_Talhao.Text = new TalhaoFisicoBO().Get(prePlantio.IDTalhaoFisico.Value)?.Nome;
            if (prePlantio.IDCulturaAnterior > 0)
                ovTXT_CulturaAnterior.Text = new CulturaBO().Get(prePlantio.IDCulturaAnterior)?.Descricao;
            ovTXT_DataAplicacao.Text = prePlantio.DataAplicacao?.ToShortDateString();
            ovTXT_Observacao.Text = prePlantio.Observacao;
        }

        private void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            List<Safra> safras = new SafraBO().GetListTodasSafrasAtivas();
            abreSeletorPopup(TZ.TXT_SAFRA(), safras, (View)sender, (s1, e1) =>
            {
                Safra safra = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                prePlantio.IDSafra = safra.IDSafra;
                ((EditText)sender).Text = safra.Descricao;
            });
        }

        private async void OvTXT_Propriedade_Click(object sender, EventArgs e)
        {
            var propriedades = await new PropriedadeBO().GetListPorParceiroAsync(IDParceiro, null, true, true, false, true);
            abreSeletorPopup(TZ.TXT_PROPRIEDADE(), propriedades, (View)sender, (s1, e1) =>
            {
                Propriedade propriedade = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();
                // A new property invalidates the plot, which belongs to the property.
                if (prePlantio.IDVinculoImobiliario != propriedade.vi_idVinculoImobiliario)
                {
                    prePlantio.IDTalhaoFisico = null;
                    ovTXT_Talhao.Text = null;
                }
                prePlantio.IDVinculoImobiliario = propriedade.vi_idVinculoImobiliario;
                ((EditText)sender).Text = propriedade.DescricaoLocal;
            });
        }

        private void OvTXT_Talhao_Click(object sender, EventArgs e)
        {
            if (!prePlantio.IDVinculoImobiliario.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, TZ.TXT_S2_SELECIONE_UM() + " " + TZ.TXT_PROPRIEDADE() + ".");
                return;
            }
            List<Talhaofisico> talhoes = new TalhaoFisicoBO().GetListTalhoesPropriedadePorPlantio(IDParceiro, prePlantio.IDVinculoImobiliario, prePlantio.IDSafra);
            abreSeletorPopup(TZ.TXT_TALHAO(), talhoes, (View)sender, (s1, e1) =>
            {
                Talhaofisico talhao = e1.Parent.GetItemAtPosition(e1.Position).Cast<Talhaofisico>();
                prePlantio.IDTalhaoFisico = talhao.idtalhaofisico;
                ((EditText)sender).Text = talhao.Nome;
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                prePlantio.IDTalhaoFisico = null;
                ((EditText)sender).Text = null;
            });
        }

        private void OvTXT_CulturaAnterior_Click(object sender, EventArgs e)
        {
            List<Cultura> culturas = new CulturaBO().GetListAtivas();
            abreSeletorPopup(TZ.TXT_CULTURA(), culturas, (View)sender, (s1, e1) =>
            {
                Cultura cultura = e1.Parent.GetItemAtPosition(e1.Position).Cast<Cultura>();
                prePlantio.IDCulturaAnterior = cultura.IDCultura;
                ((EditText)sender).Text = cultura.Descricao;
            });
        }

        private void OvTXT_DataAplicacao_Click(object sender, EventArgs e)
        {
            DateTime data = prePlantio.DataAplicacao ?? DateTime.Today;
            new DatePickerDialog(this, (picker, arg) =>
            {
                prePlantio.DataAplicacao = arg.Date;
                ovTXT_DataAplicacao.Text = arg.Date.ToShortDateString();
            }, data.Year, data.Month - 1, data.Day).Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form_preplantio_menu, menu);
            menu.FindItem(Resource.Id.menu_save).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(prePlantio.IDPrePlantio > 0 && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_imagem).SetVisible(prePlantio.IDPrePlantio > 0);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_save:
                    Salvar();
                    break;
                case Resource.Id.menu_remove:
                    abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.certeza_que_deseja_excluir, (s1, e1) =>
                    {
                        new PrePlantioBO().Excluir(prePlantio.IDPrePlantio);
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.menu_imagem:
                    Intent intent = new Intent(this, typeof(ConsultaPrePlantioImagemActivity));
                    intent.PutExtra("IDPrePlantio", prePlantio.IDPrePlantio);
                    DroidUtils.AbreActivity(intent);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Season, property and previous crop are required; a second pre-planting of the same
        /// partner with the same season, property, plot and previous crop is refused.
        /// </summary>
        private void Salvar()
        {
            if (!fv.Validate(FormElements))
                return;
            try
            {
                prePlantio.Observacao = ovTXT_Observacao.Text;
                if (!prePlantio.IDSafra.HasValue || !prePlantio.IDVinculoImobiliario.HasValue || prePlantio.IDCulturaAnterior <= 0)
                    throw new RegraNegocioException(TZ.MSG_PREENCHAOCAMPO());

                PrePlantio mesmaChave = new PrePlantioBO().GetPrePlantioDeMesmaChave(prePlantio, prePlantio.IDSafra.Value, prePlantio.IDVinculoImobiliario.Value, prePlantio.IDTalhaoFisico);
                if (mesmaChave != null && mesmaChave.IDPrePlantio != prePlantio.IDPrePlantio)
                    throw new RegraNegocioException(GetString(Resource.String.preplantio_ja_cadastrado));

                new PrePlantioBO().Salvar(prePlantio);
                SetResult(Result.Ok);
                Finish();
            }
            catch (RegraNegocioException ex)
            {
                DCUtils.MostraMensagem(string.Empty, ex.Message);
            }
        }
    }
}
