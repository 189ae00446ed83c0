using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.repository.funil;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// The opportunity screen's views (layout OportunidadeActivity) and its creation; the other
    /// pieces of the class fill, validate and save them.
    /// </summary>
    public partial class OportunidadeActivity
    {
        private ScrollView ovSCV_Page => FindViewById<ScrollView>(Resource.Id.ovSCV_Page);
        private LinearLayout lvEtapas => FindViewById<LinearLayout>(Resource.Id.lvEtapas);
        private CustomFormEditText ovTXT_Cliente => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cliente);
        private CustomFormEditText ovTXT_Contato => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Contato);
        private CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Local);
        private CustomFormEditText ovTXT_Revenda => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Revenda);
        private CustomFormEditText ovTXT_Situacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Situacao);
        private CustomFormEditText ovTXT_Data => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Data);
        private CustomFormEditText ovTXT_DataMesAno => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataMesAno);
        private CustomFormEditText ovTXT_DataFaturamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFaturamento);
        private CustomFormEditText ovTXT_Valor => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Valor);
        private CustomFormEditText ovTXT_Probabilidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Probabilidade);
        private CustomFormEditText ovTXT_Termometro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Termometro);
        private CustomFormEditText ovTXT_VendaDiretaFabrica => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_VendaDiretaFabrica);
        private CustomFormEditText ovTXT_Origem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Origem);
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Descricao);
        private CustomFormEditText ovTXT_Cambio => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cambio);
        private CustomFormEditText ovTXT_MotivoCompraObjecao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MotivoCompraObjecao);
        private CustomFormEditText ovTXT_MotivoNaoFechamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MotivoNaoFechamento);
        private CustomFormEditText ovTXT_DescricaoMotivoNaoFechamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DescricaoMotivoNaoFechamento);
        private CustomFormEditText ovTXT_VendedorRevenda => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_VendedorRevenda);
        private CustomFormEditText ovTXT_TelefoneVendedorRevenda => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TelefoneVendedorRevenda);
        private CustomFormEditText ovTXT_EmailVendedorRevenda => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_EmailVendedorRevenda);
        private CustomFormEditText ovTXT_Data_Status => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Data_Status);
        private CustomFormEditText ovTXT_Tipo_Status => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Tipo_Status);
        private CustomFormEditText ovTXT_TipoDeMaquina => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoDeMaquina);
        private TextView ovTXT_Codigo => FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
        private TextView ovTXT_Temperatura => FindViewById<TextView>(Resource.Id.ovTXT_Temperatura);
        private TextView ovTXT_TermometroText => FindViewById<TextView>(Resource.Id.ovTXT_TermometroText);
        private TextView ovTXT_ValorAtualizado => FindViewById<TextView>(Resource.Id.ovTXT_ValorAtualizado);
        private TextView ovLBL_DataFaturamento => FindViewById<TextView>(Resource.Id.ovLBL_DataFaturamento);
        private TextView ovLBL_DataFechamento => FindViewById<TextView>(Resource.Id.ovLBL_DataFechamento);
        private TextView ovLBL_DataMesAno => FindViewById<TextView>(Resource.Id.ovLBL_DataMesAno);
        private TextView ovLBL_Data_Status => FindViewById<TextView>(Resource.Id.ovLBL_Data_Status);
        private TextView ovLBL_DescricaoMotivoNaoFechamento => FindViewById<TextView>(Resource.Id.ovLBL_DescricaoMotivoNaoFechamento);
        private TextView ovLBL_MotivoNaoFechamento => FindViewById<TextView>(Resource.Id.ovLBL_MotivoNaoFechamento);
        private TextView ovLBL_Tipo_Status => FindViewById<TextView>(Resource.Id.ovLBL_Tipo_Status);
        private TextView ovLBL_VendaDiretaFabrica => FindViewById<TextView>(Resource.Id.ovLBL_VendaDiretaFabrica);
        private TextView ovTV_DescricaoMotivoNaoFechamento => FindViewById<TextView>(Resource.Id.ovTV_DescricaoMotivoNaoFechamento);
        private View ovTXT_ProbabilidadeText => FindViewById(Resource.Id.ovTXT_ProbabilidadeText);
        private View ovTBL_ProbabilidadeFechamento => FindViewById(Resource.Id.ovTBL_ProbabilidadeFechamento);
        private View ovTBL_ProbabilidadeFechamentoText => FindViewById(Resource.Id.ovTBL_ProbabilidadeFechamentoText);
        private View ovTBL_Termometro => FindViewById(Resource.Id.ovTBL_Termometro);
        private View ovTBL_VendaDiretaFabrica => FindViewById(Resource.Id.ovTBL_VendaDiretaFabrica);
        private View ovTBL_MotivoCompraObjecao => FindViewById(Resource.Id.ovTBL_MotivoCompraObjecao);
        private View ovTR_Revenda => FindViewById(Resource.Id.ovTR_Revenda);
        private View ovTR_VendedorRevenda => FindViewById(Resource.Id.ovTR_VendedorRevenda);
        private View ovTR_TelefoneVendedorRevenda => FindViewById(Resource.Id.ovTR_TelefoneVendedorRevenda);
        private View ovTR_DataMesAno => FindViewById(Resource.Id.ovTR_DataMesAno);
        private View ovTR_DataDiaMesAno => FindViewById(Resource.Id.ovTR_DataDiaMesAno);
        private View ovTBR_MotivoNaoFechamentoTitle => FindViewById(Resource.Id.ovTBR_MotivoNaoFechamentoTitle);
        private View ovBTN_ADICIONAR_PARCEIRO => FindViewById(Resource.Id.ovBTN_ADICIONAR_PARCEIRO);
        private View ovBL_ParceiroInfo_Ic => FindViewById(Resource.Id.ovBL_ParceiroInfo_Ic);

        // The fields picked from other screens, read as plain views by the fill-in code.
        private View oportunidade_Cliente => ovTXT_Cliente;
        private View oportunidade_Contato => ovTXT_Contato;
        private View oportunidade_Local => ovTXT_Local;
        private View oportunidade_Revenda => ovTXT_Revenda;

        // The page's scroll view, emptied and refilled with the form by CreateElements.
        private ScrollView scrollView => ovSCV_Page;
        private View ovBL_Parceiro_Ic => FindViewById(Resource.Id.ovBL_Parceiro_Ic);
        // Holds the lost-reason fields that DynamicInputsCore generates.
        private LinearLayout DynamicInputsContainer => FindViewById<LinearLayout>(Resource.Id.DynamicInputsContainer);

        private OportunidadeRepository oportunidadeDAO = OportunidadeRepository.Instance;
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private ContatoRepository contatoDAO = ContatoRepository.Instance;
        private LocalRepository localDAO = LocalRepository.Instance;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private OportunidadeMotivoDadoNaoFechamentoDAO _MotivoDadosNaoFechamentoBO = new OportunidadeMotivoDadoNaoFechamentoDAO();
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        private DynamicInputsCore _DynamicInputCoreMotivoNaoFechamento;

        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor("Parceiro");
        // The opened opportunity's funnel and id, as set on the shared object by the caller.
        private long idFunil => oportunidade.IDOportunidade_Funil;
        private long idOportunidade => oportunidade.IDOportunidade;

        private decimal? valorTotalProdutos;
        private long? tipoDeMaquinaSelecionado;
        private MotivoCompraObjecao MotivoCompraObjecaoSelecionado;
        private string descSituacaoOportunidadeAnterior;
        private string EtapaBloqueada;
        private string _MotivoNaoFehcamentoDescricaoNomenclatura;
        private bool _ObrigaMotivoNaoFechamento;
        private bool ObrigarProdutoConcorrente;
        private bool hasValue;
        private bool ExisteConfiguradorTermometroParaFunil;
        private bool ExisteConfiguradorNomenclaturaParaFunil;
        private bool ExisteConfiguradorNomenclaturaVendaDiretaFabricaParaFunil;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.OportunidadeActivity);

            // A visit's save prompt (position -1) opens a new opportunity of the visit's partner
            // and site in the funnel chosen there (no contact or reseller yet: 0, as the fill-in
            // reads them).
            if (Intent.GetIntExtra("posicaoAtual", 0) == -1)
            {
                oportunidade = new global::com.pelnedex.crm.domain.oportunidade.Oportunidade
                {
                    IDOportunidade_Funil = Intent.GetIntExtra("idFunil", 0),
                    IDParceiro = Intent.GetIntExtra("idParceiro", 0),
                    IDLocal = Intent.GetIntExtra("idLocal", 0),
                    IDContato = 0,
                    IDRevenda = 0
                };
                Intent.PutExtra("newOportunidade", true);
            }

            await PreparaTela();

            // The funnel's stages as tabs, the opportunity's own stage (a new one starts at the
            // first) marked, and its values in the form.
            etapas = (await FunilRepository.Instance.findEtapaAsync(idFunil)).OrderBy(x => x.Ordem).ToList();
            if (oportunidade.IDOportunidade_Funil_Etapa == 0 && etapas.Count > 0)
                oportunidade.IDOportunidade_Funil_Etapa = etapas[0].IDOportunidade_Funil_Etapa;
            posAtual = Math.Max(0, etapas.FindIndex(x => x.IDOportunidade_Funil_Etapa == oportunidade.IDOportunidade_Funil_Etapa));
            PreencheCampos();
            await PreencheEtapas(posAtual);
        }

        /// <summary>
        /// The opportunity's own values in the form (client, site, contact and reseller are filled
        /// by PreparaTela).
        /// </summary>
        private void PreencheCampos()
        {
            ovTXT_Codigo.Text = oportunidade.Codigo;
            ovTXT_Descricao.Text = oportunidade.Descricao;
            if (oportunidade.Valor.HasValue)
                ovTXT_Valor.Text = String.Format(configMonetaria, "{0:C}", oportunidade.Valor.Value);
            ovTXT_Data.Text = oportunidade.DataFechamentoEsperada?.ToShortDateString();
            ovTXT_DataFaturamento.Text = oportunidade.DataPrevisaoFaturamento?.ToShortDateString();
            ovTXT_Probabilidade.Text = oportunidade.ProbabilidadeDeFechamento?.ToString("0");
            ovTXT_Situacao.Text = SituacaoAndroidOportunidade().FirstOrDefault(x => x.idSituacaoOportunidade == oportunidade.Situacao)?.descricao;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Saving first checks whether the save is blocked (ValidaSalvamento), then validates and
        /// saves through SalvarOportunidade.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                ValidaSalvamento();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        // The opportunity form, inflated once: PreparaTela fills its fields while loading and
        // CreateElements puts the same, filled form back into the page.
        private View formulario;

        /// <summary>
        /// Shows the loading state while PreparaTela reads the opportunity; the form is in the
        /// page so the loading code can fill its fields.
        /// </summary>
        private void montaTelaCarregando()
        {
            SetProgressBarIndeterminateVisibility(true);
            scrollView.RemoveAllViews();
            formulario ??= LayoutInflater.Inflate(Resource.Layout.OportunidadeFormulario, scrollView, false);
            scrollView.AddView(formulario);
        }

        private void RemoveProgress()
        {
            SetProgressBarIndeterminateVisibility(false);
        }

        /// <summary>
        /// Puts the opportunity form, with the values loaded into it, into the page's scroll view,
        /// and lists its fields in FormElements.
        /// </summary>
        private void CreateElements()
        {
            formulario ??= LayoutInflater.Inflate(Resource.Layout.OportunidadeFormulario, scrollView, false);
            if (formulario.Parent == null)
                scrollView.AddView(formulario);
            // The form's fields, as the checks and the validation read them.
            FormElements = el.ItensMenu(ovSCV_Page, false);
        }

        /// <summary>
        /// Wires the form's fields once they exist.
        /// </summary>
        private void postViewCreation()
        {
            ovTXT_Situacao.Click += ovTXT_Situacao_Click;
            ovTXT_Cliente.Click += ovTXT_Cliente_Click;
            ovTXT_Contato.Click += ovTXT_Contato_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_Revenda.Click += OvTXT_Revenda_Click;
            ovTXT_MotivoNaoFechamento.Click += ovLBL_MotivoNaoFechamento_Click;
            ovBL_Parceiro_Ic.Click += ovBL_Parceiro_Ic_Click;
            ovBL_ParceiroInfo_Ic.Click += ovBL_ParceiroInfo_Ic_Click;
            MostraCampanhas();
        }

        /// <summary>
        /// The opportunity's value: the sum of its products' totals.
        /// </summary>
        private decimal ValorTotalOportunidade(long idOportunidade)
        {
            return oportunidade.Produtos?
                .Where(x => x.IDOportunidade == idOportunidade)
                .Sum(x => x.Total) ?? 0;
        }

        /// <summary>
        /// Shows the reseller found by CPF/CNPJ in the reseller field (its document or its name).
        /// </summary>
        private void SetValorCampoRevendaCPFCNPJNome(string valor)
        {
            ((TextView)oportunidade_Revenda).Text = valor;
        }

        private void Salvar()
        {
            SalvarOportunidade(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the partner screen for a new partner (id -1).
        /// </summary>
        private void btnIncluirParceiro_Click(object sender, EventArgs e)
        {
            ParceiroActivity.SetIdParceiro(-1);
            StartActivity(new Intent(this, typeof(ParceiroActivity)));
        }
    }
}
