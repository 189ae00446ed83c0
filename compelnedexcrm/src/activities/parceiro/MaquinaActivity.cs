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
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Machine of the partner being edited (RegraParceiro.parceiro): model, year, chassis, power,
    /// hour meter, value, location and the resale/third-party flags, kept in the partner's machine
    /// list (RegraMaquina, in memory) until the partner is saved. Extra idMaquina (string) opens a
    /// listed machine; origemOportunidade (bool) comes from the opportunity screens. From a stored
    /// machine the images, hour meters, applications, evaluations and write-off screens open.
    /// </summary>
    [Activity(Label = "MaquinaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class MaquinaActivity : CRMActivity
    {
        /// <summary>Set by BaixaMaquinaActivity after a write-off, so this screen closes on return.</summary>
        public static bool FecharActiviy;

        private const int LIMITE_PRODUTOS = 50;

        private Maquina maquina;
        private bool origemOportunidade;

        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private CustomFormEditText ovTXT_Ano => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Ano);
        private CustomFormEditText ovTXT_Chassi => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Chassi);
        private CustomFormEditText ovTXT_Potencia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Potencia);
        private CustomFormEditText ovTXT_Horimetro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Horimetro);
        private CustomFormEditText ovTXT_Valor => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Valor);
        private CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Local);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private CheckBox ovCB_AdquiridoDeTerceiro => FindViewById<CheckBox>(Resource.Id.ovCB_AdquiridoDeTerceiro);
        private CheckBox ovCB_PrestaServicoTerceiro => FindViewById<CheckBox>(Resource.Id.ovCB_PrestaServicoTerceiro);
        private CheckBox ovCB_DisponivelParaVenda => FindViewById<CheckBox>(Resource.Id.ovCB_DisponivelParaVenda);
        private CustomFormEditText ovTXT_DescricaoOferta => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DescricaoOferta);

        public MaquinaActivity() : base(Resource.Layout.form_maquina, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_maquina);
            FecharActiviy = false;

            origemOportunidade = Intent.GetBooleanExtra("origemOportunidade", false);
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))
            {
                long idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
                maquina = RegraParceiro.parceiro.listMaquina?.FirstOrDefault(s => s.idMaquina == idMaquina);
            }
            if (maquina == null)
                maquina = new Maquina() { idMaquina = -1, novo = true, idParceiro = RegraParceiro.parceiro.idParceiro, listAplicacaoEquipamento = new List<AplicacaoEquipamento>(), listMaquinaAplicacaoEquipamento = new List<MaquinaAplicacaoEquipamento>() };
            RegraMaquina.maquina = maquina;

            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements);

            PreencheTela();

            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_Local.Click += OvTXT_Local_Click;
            ovCB_DisponivelParaVenda.CheckedChange += (s, e) => ovTXT_DescricaoOferta.Enabled = e.IsChecked;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FecharActiviy)
            {
                FecharActiviy = false;
                SetResult(Result.Ok);
                Finish();
            }
        }

        private void PreencheTela()
        {
            ovTXT_Produto.Text = maquina.produto;
            ovTXT_Ano.Text = maquina.ano?.ToString("0");
            ovTXT_Chassi.Text = maquina.chassi;
            ovTXT_Potencia.Text = maquina.potencia?.ToString();
            ovTXT_Horimetro.Text = maquina.horimetro?.ToString();
            ovTXT_Valor.Text = maquina.valor?.ToString();
            ovTXT_Local.Text = maquina.local_descricao;
            ovTXT_Observacao.Text = maquina.observacao;
            ovCB_AdquiridoDeTerceiro.Checked = maquina.AdquiridoDeTerceiro;
            ovCB_PrestaServicoTerceiro.Checked = maquina.prestaServicoTerceiro;
            ovCB_DisponivelParaVenda.Checked = maquina.DisponivelParaVenda;
            ovTXT_DescricaoOferta.Text = maquina.DescricaoOferta;
            ovTXT_DescricaoOferta.Enabled = maquina.DisponivelParaVenda;
        }

        private void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            abreSeletorPopupLimitado(GetString(Resource.String.Produto), ProdutoRepository.Instance.findProdutosDoGrupoComLimit(LIMITE_PRODUTOS), (View)sender, (s1, e1) =>
            {
                Produto produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                maquina.idProduto = produto.idProduto;
                maquina.produto = produto.descricao;
                ((EditText)sender).Text = produto.descricao;
            }, q => ProdutoRepository.Instance.findProdutosDoGrupoComLimit(LIMITE_PRODUTOS, q));
        }

        private void OvTXT_Local_Click(object sender, EventArgs e)
        {
            List<Local> locais = LocalRepository.Instance.findLocaisPorParceiro(RegraParceiro.parceiro.idParceiro, false, trazerApenasAtivos: true);
            abreSeletorPopup(GetString(Resource.String.txt_local), locais, (View)sender, (s1, e1) =>
            {
                Local local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                maquina.idLocal = local.idLocal;
                maquina.local_descricao = local.descLocal;
                ((EditText)sender).Text = local.descLocal;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form_maquina_menu, menu);
            bool existente = !maquina.novo;
            menu.FindItem(Resource.Id.menu_remove).SetVisible(existente && !origemOportunidade);
            menu.FindItem(Resource.Id.menu_maquina_baixa).SetVisible(existente && !origemOportunidade);
            menu.FindItem(Resource.Id.menu_maquina_imagens).SetVisible(existente);
            menu.FindItem(Resource.Id.menu_maquina_horimetro).SetVisible(existente);
            menu.FindItem(Resource.Id.menu_maquina_aplicacao).SetVisible(existente);
            menu.FindItem(Resource.Id.menu_maquina_avaliacoes).SetVisible(existente);
            menu.FindItem(Resource.Id.menu_maquina_monitor).SetVisible(existente && maquina.MaquinaSuportaMonitor);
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
                        var retorno = RegraMaquina.Excluir(maquina.idMaquina, maquina.IDParceiroMaquina, true);
                        if (!retorno.Item1)
                        {
                            DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);
                            return;
                        }
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.menu_maquina_baixa:
                    AbreTela(typeof(BaixaMaquinaActivity));
                    break;
                case Resource.Id.menu_maquina_imagens:
                    AbreTela(typeof(ConsultaMaquinaImagemActivity));
                    break;
                case Resource.Id.menu_maquina_horimetro:
                    AbreTela(typeof(ConsultaHorimetroMaquinaActivity));
                    break;
                case Resource.Id.menu_maquina_aplicacao:
                    AbreTela(typeof(ConsultaAplicacaoMaquinaActivity));
                    break;
                case Resource.Id.menu_maquina_avaliacoes:
                    AbreTela(typeof(ConsultaAvaliacoesMaquinaActivity));
                    break;
                case Resource.Id.menu_maquina_monitor:
                    AbreTela(typeof(MaquinaSuportaMonitorActivity));
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>The machine screens read the machine (and product) ids as string extras.</summary>
        private void AbreTela(Type tela)
        {
            Intent intent = new Intent(this, tela);
            intent.PutExtra("idMaquina", maquina.idMaquina.ToString());
            intent.PutExtra("idParceiroMaquina", maquina.IDParceiroMaquina.ToString());
            intent.PutExtra("idProduto", maquina.idProduto?.ToString());
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// The model is required; with "available for sale" on, the offer text is kept, otherwise
        /// cleared. The machine goes to the partner's list and is stored with the partner.
        /// </summary>
        private void Salvar()
        {
            if (!fv.Validate(FormElements))
                return;
            if (!maquina.idProduto.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_produto), DCMessagePosition.Bottom);
                return;
            }

            maquina.ano = ovTXT_Ano.Text.ToDecimal();
            maquina.chassi = ovTXT_Chassi.Text;
            maquina.potencia = ovTXT_Potencia.Text.ToDecimal();
            maquina.horimetro = ovTXT_Horimetro.Text.ToDecimal();
            maquina.valor = ovTXT_Valor.Text.ToDecimal();
            maquina.observacao = ovTXT_Observacao.Text;
            maquina.AdquiridoDeTerceiro = ovCB_AdquiridoDeTerceiro.Checked;
            maquina.prestaServicoTerceiro = ovCB_PrestaServicoTerceiro.Checked;
            maquina.DisponivelParaVenda = ovCB_DisponivelParaVenda.Checked;
            maquina.DescricaoOferta = maquina.DisponivelParaVenda ? ovTXT_DescricaoOferta.Text : null;
            maquina.dataAlteracao = DateTime.Now;
            if (maquina.novo)
                maquina.dataCadastro = DateTime.Now;

            var retorno = RegraMaquina.SalvarOuAtualizar(maquina, true);
            if (!retorno.Item1)
            {
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);
                return;
            }
            SetResult(Result.Ok);
            Finish();
        }
    }
}
