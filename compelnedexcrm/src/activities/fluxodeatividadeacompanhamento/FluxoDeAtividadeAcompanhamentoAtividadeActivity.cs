using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// The activities of one step of a followed flow, a page each (FluxoDeAtividadeAcompanhamento
    /// AtividadeAdapter) with the records already entered; opened for a plot from the planting
    /// areas screen ("UsaTalhao", "Cultivar", "AreaCultivar", "IDPlantio").
    /// </summary>
    [Activity(Label = "FluxoDeAtividadeAcompanhamentoAtividadeActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FluxoDeAtividadeAcompanhamentoAtividadeActivity : CRMActivity
    {
        private ViewPager viewPager => FindViewById<ViewPager>(Resource.Id.viewpager);

        public FluxoDeAtividadeAcompanhamentoAtividadeActivity() : base(Resource.String.fluxoacompanhamento_atividades, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_fluxo_acompanhamento_paginas);

            var descricaoEtapa = Intent.GetStringExtra("DescricaoEtapa");
            if (!string.IsNullOrEmpty(descricaoEtapa))
                Title = descricaoEtapa;

            await PreencheTela();
        }

        public async Task PreencheTela()
        {
            var container = await FluxoDeAtividadeAcompanhamentoDados.MontaContainerAsync(
                Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1),
                Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1),
                Intent.GetStringExtra("NomeParceiro"));

            bool usaTalhao = Intent.GetBooleanExtra("UsaTalhao", false);
            long idPlantio = Intent.GetLongExtra("IDPlantio", -1);
            viewPager.Adapter = usaTalhao
                ? new FluxoDeAtividadeAcompanhamentoAtividadeAdapter(this, container, Intent.GetStringExtra("Cultivar"), Intent.GetStringExtra("AreaCultivar"), idPlantio)
                : new FluxoDeAtividadeAcompanhamentoAtividadeAdapter(this, container);
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            int pagina = viewPager.CurrentItem;
            await PreencheTela();
            viewPager.CurrentItem = pagina;
        }
    }
}
