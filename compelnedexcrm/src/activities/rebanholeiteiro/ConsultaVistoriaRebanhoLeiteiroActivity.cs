/*
 * Lists the rebanho leiteiro vistorias of a parceiro, optionally narrowed by propriedade, and
 * opens VistoriaRebanhoLeiteiroActivity to view one or to start a new one. The loaded list is
 * written to RegraAtendimento.atendimento.listVistoriaRebanhoLeiteiro, which is shared state on
 * the atendimento object rather than a field of this activity, and the same list is handed to the
 * adapter. OnCreate sets the layout, reads the optional Intent extras and loads the list.
 * OnActivityResult reloads on Ok; on any other result it first deletes the vistorias whose Plantel
 * is 0 and then reloads. Starting a new vistoria is blocked when a linked vinculo returns no items
 * from GetTipoAreaAlocacaoRebanho.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Linq;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.talhao;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaVistoriaRebanhoLeiteiroActivity", ConfigurationChanges =
      ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaVistoriaRebanhoLeiteiroActivity : CRMActivity
    {
        long? IDParceiro;
        long? IDPropriedade;
        /// <summary>
        /// Set to true by any non-empty OrigemPropriedade extra, whatever its text, and forwarded
        /// to the next screen as "1" or null.
        /// </summary>
        bool OrigemPropriedade;
        /// <summary>
        /// When present, starting a new vistoria first requires GetTipoAreaAlocacaoRebanho to
        /// return at least one item for this vinculo.
        /// </summary>
        long? IDVinculoImobiliario;

        private global::Android.Widget.ListView ovLV_VistoriaRebanhoLeiteiro
        {
            get { return this.FindViewById<global::Android.Widget.ListView>(2131302409); }
        }

        private global::Android.Widget.LinearLayout ovEmpty
        {
            get { return this.FindViewById<global::Android.Widget.LinearLayout>(2131303961); }
        }

        VistoriaRebanhoLeiteiroRepository VistoriaRebanhoLeiteiroDAO = VistoriaRebanhoLeiteiroRepository.Instance;
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaVistoriaRebanhoLeiteiroActivity() : base(2131558997, "", true, false)
        {
        }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity())
                    return;

                // The layout is set before the extras are read, so the views already exist if a
                // bad number in an extra throws.
                SetContentView(2131427850);

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idParceiro")))
                    IDParceiro = Convert.ToInt64(this.Intent.GetStringExtra("idParceiro"));

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDPropriedade")))
                    IDPropriedade = Convert.ToInt64(this.Intent.GetStringExtra("IDPropriedade"));

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("OrigemPropriedade")))
                    OrigemPropriedade = true;

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idVinculoImobiliario")))
                    IDVinculoImobiliario = Convert.ToInt64(this.Intent.GetStringExtra("idVinculoImobiliario"));

                ovLV_VistoriaRebanhoLeiteiro.ItemClick += ovLV_VistoriaRebanhoLeiteiro_ItemClick;

                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }

        }

        private void ovLV_VistoriaRebanhoLeiteiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var vistoriaRebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<VistoriaRebanhoLeiteiro>();

                var intent = new Intent(this, typeof(VistoriaRebanhoLeiteiroActivity));
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                // Passing null when the flag is false leaves the extra empty, which matches how
                // this screen's OnCreate reads the same key.
                intent.PutExtra("OrigemPropriedade", OrigemPropriedade ? "1" : null);

                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);

            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(2131492954, menu);
            menu.FindItem(2131302372).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            if (item.ItemId == 2131302372)
            {

                // Without a vinculo the check is skipped and the new-vistoria screen opens
                // directly.
                if (IDVinculoImobiliario != null)
                {
                    // For example, a vinculo with 0 results shows the message and returns false,
                    // so no screen opens; with 2 results the Intent is built.
                    var TalhoesPropriedade = PropriedadeRepository.Instance.GetTipoAreaAlocacaoRebanho((long)IDVinculoImobiliario).Count();

                    if (TalhoesPropriedade == 0)
                    {
                        DCUtils.MostraMensagem(string.Empty, 2131561308, DCMessagePosition.CENTER);
                        return false;
                    }
                }

                var intent = new Intent(this, typeof(VistoriaRebanhoLeiteiroActivity));

                // IDPropriedade is forwarded only when known, and IDParceiro is not sent at all.
                if (IDPropriedade != null)
                    intent.PutExtra("IDPropriedade", IDPropriedade.ToString());

                intent.PutExtra("OrigemPropriedade", OrigemPropriedade ? "1" : null);
                DroidUtils.AbreActivity(intent);
            }

            return base.OnOptionsItemSelected(item);
        }

        private async Task PreencheTela()
        {
            // Uses the Intent's parceiro when given, otherwise the atendimento's idParceiro;
            // IDPropriedade is passed as it is, including null.
            RegraAtendimento.atendimento.listVistoriaRebanhoLeiteiro = await VistoriaRebanhoLeiteiroDAO.GetPorIDParceiroAsync(IDParceiro != null ? (long)IDParceiro : RegraAtendimento.atendimento.idParceiro, IDPropriedade);

            ovLV_VistoriaRebanhoLeiteiro.Adapter = new VistoriaRebanhoLeiteiroAdapter(this, RegraAtendimento.atendimento.listVistoriaRebanhoLeiteiro);

            ovEmpty.Visibility = ovLV_VistoriaRebanhoLeiteiro.Adapter == null || ovLV_VistoriaRebanhoLeiteiro.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }
            else
            {
                // This path re-queries synchronously and then deletes each vistoria whose Plantel
                // is 0. For example, records with Plantel 5, 0 and 0 lead to two Excluir calls and
                // one row remaining after the reload.
                var vistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroDAO.GetPorIDParceiro(IDParceiro != null ? (long)IDParceiro : RegraAtendimento.atendimento.idParceiro, IDPropriedade);

                if (vistoriaRebanhoLeiteiro.Any())                 
                foreach (var item in vistoriaRebanhoLeiteiro)
                {
                    if (item.Plantel == 0)
                    {
                            VistoriaRebanhoLeiteiroDAO.Excluir(item.IDVistoriaRebanhoLeiteiro);
                    }
                    
                }
                // Awaited, so in this branch base.OnActivityResult runs only after the list has
                // been rebuilt.
                await PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
 }
