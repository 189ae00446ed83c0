using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;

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

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.OportunidadeActivity);

            ovTXT_Situacao.Click += ovTXT_Situacao_Click;
            ovTXT_Cliente.Click += ovTXT_Cliente_Click;
            ovTXT_Contato.Click += ovTXT_Contato_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_Revenda.Click += OvTXT_Revenda_Click;
            ovLBL_MotivoNaoFechamento.Click += ovLBL_MotivoNaoFechamento_Click;
            ovBL_ParceiroInfo_Ic.Click += ovBL_ParceiroInfo_Ic_Click;

            await PreparaTela();
        }
    }
}
