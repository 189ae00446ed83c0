using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// Starts following an activity flow: the user picks the partner, season, property and flow;
    /// a partner that already follows it for that season and property reopens that follow-up.
    /// After saving, the steps screen of the new follow-up opens.
    /// </summary>
    [Activity(Label = "FluxoDeAtividadeAcompanhamentoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FluxoDeAtividadeAcompanhamentoActivity : CRMActivity
    {
        private EditText ovTXT_Parceiro => FindViewById<EditText>(Resource.Id.novofluxo_TXT_Parceiro);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.novofluxo_TXT_Safra);
        private EditText ovTXT_Propriedade => FindViewById<EditText>(Resource.Id.novofluxo_TXT_Propriedade);
        private EditText ovTXT_Fluxo => FindViewById<EditText>(Resource.Id.novofluxo_TXT_Fluxo);

        private Parceiro parceiro;
        private Safra safra;
        private Propriedade propriedade;
        private FluxoDeAtividade fluxoDeAtividade;

        public FluxoDeAtividadeAcompanhamentoActivity() : base(Resource.String.fluxoacompanhamento_novo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_fluxo_acompanhamento_novo);

            ovTXT_Parceiro.Hint = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro_txt));
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Propriedade.Click += OvTXT_Propriedade_Click;
            ovTXT_Fluxo.Click += OvTXT_Fluxo_Click;
        }

        private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            ContainerBuscaParceiro ParametrosBusca(string nome) => new ContainerBuscaParceiro
            {
                IDFilial = Contexto.Instance.IDFilial,
                IDUsuario = Contexto.Instance.IDUsuario,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                IlikeNomeParceiro = nome,
                Limit = 100
            };

            var parceiros = await DroidUtils.EditText<List<Parceiro>>(async () => (await new BuscaParceiroBO().BuscaParceiroFluxoAsync(ParametrosBusca(null))).ReturnListParceiro, sender, true);
            abreSeletorPopupLimitado(ovTXT_Parceiro.Hint, parceiros, (View)sender, (s1, e1) =>
            {
                parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Parceiro.Text = parceiro.nome;
                ovTXT_Parceiro.Error = null;
                propriedade = null;
                ovTXT_Propriedade.Text = string.Empty;
            }, nome => new BuscaParceiroBO().BuscaParceiro(ParametrosBusca(nome), null).ReturnListParceiro);
        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            var safras = await DroidUtils.EditText<List<Safra>>(async () => await new SafraBO().GetListPorGrupoEmpresarialAsync(), sender, true);
            abreSeletorPopupLimitado(GetString(Resource.String.safra_txt), safras, (View)sender, (s1, e1) =>
            {
                safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Safra.Text = safra.Descricao;
                ovTXT_Safra.Error = null;
            }, descricao => new SafraBO().GetListPorGrupoEmpresarial(null, descricao));
        }

        private async void OvTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (parceiro == null)
            {
                ovTXT_Parceiro.Error = ovTXT_Parceiro.Hint;
                return;
            }

            var propriedades = await DroidUtils.EditText<List<Propriedade>>(async () => await new PropriedadeBO().GetListPorParceiroAsync(parceiro.IDParceiro, null, true, true, false, true, -1, true), sender, true);
            abreSeletorPopupLimitado(GetString(Resource.String.propriedade_txt), propriedades, (View)sender, (s1, e1) =>
            {
                propriedade = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Propriedade.Text = propriedade.descricao;
                ovTXT_Propriedade.Error = null;
            }, descricao => new PropriedadeBO().GetListPorParceiro(parceiro.IDParceiro, null, true, true, false, true, false)
                .Where(p => (p.DescricaoLocal ?? string.Empty).ToUpper().Contains(descricao.ToUpper())).ToList());
        }

        private async void OvTXT_Fluxo_Click(object sender, EventArgs e)
        {
            var fluxos = await DroidUtils.EditText<List<FluxoDeAtividade>>(async () => await new FluxoDeAtividadeBO().GetListaFluxoDeAtividadeAsync("", true, Contexto.Instance.IDFilial), sender, true);
            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.fluxo_atividade_txt), fluxos, (View)sender, (s1, e1) =>
            {
                fluxoDeAtividade = ObjectTypeHelper.Cast<FluxoDeAtividade>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Fluxo.Text = fluxoDeAtividade.Descricao;
                ovTXT_Fluxo.Error = null;
            }, async descricao => await new FluxoDeAtividadeBO().GetListaFluxoDeAtividadeAsync(descricao, false, null));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar()
        {
            var obrigatorios = new (EditText campo, bool preenchido)[] { (ovTXT_Parceiro, parceiro != null), (ovTXT_Safra, safra != null), (ovTXT_Propriedade, propriedade != null), (ovTXT_Fluxo, fluxoDeAtividade != null) };
            var faltando = obrigatorios.FirstOrDefault(o => !o.preenchido);
            if (faltando.campo != null)
            {
                faltando.campo.Error = GetString(Resource.String.fluxoacompanhamento_campo_obrigatorio);
                faltando.campo.RequestFocus();
                return;
            }

            var bo = new FluxoDeAtividadeAcompanhamentoBO();
            var acompanhamento = (propriedade.vi_idVinculoImobiliario.HasValue ? bo.VerificaExistenciaFluxo(safra.IDSafra, propriedade.vi_idVinculoImobiliario.Value, null, parceiro.IDParceiro) : null);
            if (acompanhamento == null)
            {
                acompanhamento = new FluxoDeAtividadeAcompanhamento
                {
                    IDFluxoDeAtividadeAcompanhamento = -1,
                    IDFluxoDeAtividade = fluxoDeAtividade.IDFluxoDeAtividade,
                    IDParceiro = parceiro.IDParceiro,
                    IDSafra = safra.IDSafra,
                    IDPropriedade = propriedade.IDPropriedade,
                    IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                    DataInicioVigencia = Contexto.Instance.DataHoraAtual,
                    Situacao = FluxoDeAtividadeAcompanhamentoSituacao.EmAndamento
                };
                await bo.SalvarAsync(acompanhamento);
            }

            FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento = null;
            var intent = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity));
            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", acompanhamento.IDFluxoDeAtividadeAcompanhamento);
            intent.PutExtra("NomeParceiro", parceiro.nome);
            SetResult(Result.Ok);
            DroidUtils.AbreActivity(intent, 0);
            Finish();
        }
    }
}
