using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.insumo
{
    /// <summary>
    /// What the seed calculator hands back to the input screen (EditarInsumoActivity).
    /// </summary>
    public class ValoresCalculadora : EventArgs
    {
        public decimal? numeroDePlantas { get; set; }
        public decimal? espacamento { get; set; }
        public decimal? fator { get; set; }
        public decimal? germinacao { get; set; }
        public decimal? pms { get; set; }
        public decimal? quantidade { get; set; }
        public decimal? sementeMetroLinear { get; set; }
        public decimal quantidadeTotal { get; set; }
        public decimal area { get; set; }
    }

    /// <summary>
    /// Seed calculator of a planned input. From plants per hectare, row spacing (m), germination
    /// (%), correction factor and the weight of a thousand seeds (g) it gives the seeds per
    /// linear metre, the kilos of seed per hectare and the total for the area. The extras
    /// EditarInsumoActivity puts fill the fields; "Confirmar" raises RetornoCalculadoraSemenete
    /// with the values and closes the screen.
    /// </summary>
    [Activity(Label = "InsumoCalculadoraSementeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class InsumoCalculadoraSementeActivity : CRMActivity
    {
        public static event EventHandler<ValoresCalculadora> RetornoCalculadoraSemenete;

        EditText ovTXT_NumeroDePlantas => FindViewById<EditText>(Resource.Id.ovTXT_NumeroDePlantas);
        EditText ovTXT_Espacamento => FindViewById<EditText>(Resource.Id.ovTXT_Espacamento);
        EditText ovTXT_Germinacao => FindViewById<EditText>(Resource.Id.ovTXT_Germinacao);
        EditText ovTXT_FatorDeCorrecao => FindViewById<EditText>(Resource.Id.ovTXT_FatorDeCorrecao);
        EditText ovTXT_PesoMilSementes => FindViewById<EditText>(Resource.Id.ovTXT_PesoMilSementes);
        EditText ovTXT_Area => FindViewById<EditText>(Resource.Id.ovTXT_Area);
        TextView ovTV_SementeMetro => FindViewById<TextView>(Resource.Id.ovTV_SementeMetro);
        TextView ovTV_QuantidadeSemente => FindViewById<TextView>(Resource.Id.ovTV_QuantidadeSemente);
        TextView ovTV_QuantidadeTotal => FindViewById<TextView>(Resource.Id.ovTV_QuantidadeTotal);

        string siglaProduto;
        ValoresCalculadora valores;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.insumo_calculadora_semente);
            Title = GetString(Resource.String.calculadora_semente_titulo);

            siglaProduto = Intent.GetStringExtra("SiglaProduto") ?? string.Empty;
            ovTXT_NumeroDePlantas.Text = Intent.GetStringExtra("NumeroDePlantas");
            ovTXT_Espacamento.Text = Intent.GetStringExtra("Espacamento");
            ovTXT_Germinacao.Text = Intent.GetStringExtra("Germinacao");
            ovTXT_FatorDeCorrecao.Text = Intent.GetStringExtra("FatorDeCorrecao");
            ovTXT_PesoMilSementes.Text = Intent.GetStringExtra("PesoMilSementes");
            ovTXT_Area.Text = Intent.GetStringExtra("Area");

            FindViewById<Button>(Resource.Id.ovBT_Calcular).Click += (s, e) => Calcular();
            FindViewById<Button>(Resource.Id.ovBT_Confirmar).Click += (s, e) =>
            {
                if (Calcular())
                {
                    RetornoCalculadoraSemenete?.Invoke(this, valores);
                    SetResult(Result.Ok);
                    Finish();
                }
            };

            if (!string.IsNullOrEmpty(ovTXT_Germinacao.Text))
                Calcular();
        }

        /// <summary>
        /// Seeds per hectare = plants / (germination / 100) x correction factor (an empty or zero
        /// factor counts as 1); seeds per metre = seeds per hectare x spacing / 10,000 m²;
        /// kg per hectare = seeds per hectare x weight of a thousand seeds / 1,000,000.
        /// </summary>
        bool Calcular()
        {
            var plantas = ovTXT_NumeroDePlantas.Text.ToDecimal() ?? 0;
            var espacamento = ovTXT_Espacamento.Text.ToDecimal() ?? 0;
            var germinacao = ovTXT_Germinacao.Text.ToDecimal() ?? 0;
            var fator = ovTXT_FatorDeCorrecao.Text.ToDecimal() ?? 0;
            var pms = ovTXT_PesoMilSementes.Text.ToDecimal() ?? 0;
            var area = ovTXT_Area.Text.ToDecimal() ?? 0;

            if (germinacao <= 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.calculadora_semente_germinacao_invalida));
                return false;
            }

            var sementesHectare = plantas / (germinacao / 100m) * (fator == 0 ? 1 : fator);
            var sementeMetro = sementesHectare * espacamento / 10000m;
            var quantidade = sementesHectare * pms / 1000000m;
            var quantidadeTotal = quantidade * area;

            ovTV_SementeMetro.Text = string.Format(GetString(Resource.String.calculadora_semente_semente_metro), sementeMetro.ToNumero(2));
            ovTV_QuantidadeSemente.Text = string.Format(GetString(Resource.String.calculadora_semente_quantidade), quantidade.ToNumero(3));
            ovTV_QuantidadeTotal.Text = string.Format(GetString(Resource.String.calculadora_semente_quantidade_total), quantidadeTotal.ToNumero(3), siglaProduto);

            valores = new ValoresCalculadora
            {
                numeroDePlantas = plantas,
                espacamento = espacamento,
                fator = fator,
                germinacao = germinacao,
                pms = pms,
                quantidade = quantidade,
                sementeMetroLinear = sementeMetro,
                quantidadeTotal = quantidadeTotal,
                area = area
            };
            return true;
        }
    }
}
