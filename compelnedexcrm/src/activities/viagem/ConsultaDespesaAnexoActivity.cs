using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaanexo;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// The attachments (images) of one trip expense; a touch opens the attachment in
    /// DespesaAnexoActivity and the add entry opens it empty for a new image.
    /// </summary>
    [Activity(Label = "ConsultaDespesaAnexoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaDespesaAnexoActivity : CRMActivity
    {
        private ListView ovLV_Anexos => FindViewById<ListView>(Resource.Id.ovLV_DespesaAnexo);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_DespesaAnexo_Empty);

        private string idDespesaViagem;
        private List<DespesaAnexo> listAnexos = new List<DespesaAnexo>();

        public ConsultaDespesaAnexoActivity() : base(Resource.String.despesa_anexo_titulo, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_consulta_despesa_anexo);
            idDespesaViagem = Intent.GetStringExtra("idDespesaViagem");
            ovLV_Anexos.ItemClick += OvLV_Anexos_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            listAnexos = string.IsNullOrEmpty(idDespesaViagem)
                ? new List<DespesaAnexo>()
                : ViagemRepository.Instance.findAnexosDespesa(Convert.ToInt64(idDespesaViagem));
            List<string> linhas = listAnexos
                .Select(a => string.Format("{0} {1}", a.dataCadastro?.ToString("dd/MM/yyyy") ?? string.Empty, a.imagemNome ?? a.observacao).Trim())
                .ToList();
            ovLV_Anexos.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, linhas);
            ovLL_Empty.Visibility = listAnexos.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void AbreAnexo(DespesaAnexo anexo)
        {
            Intent intent = new Intent(this, typeof(DespesaAnexoActivity));
            intent.PutExtra("idDespesaViagem", idDespesaViagem);
            if (anexo != null)
                intent.PutExtra("idDespesaAnexo", anexo.idDespesaAnexo.ToString());
            StartActivityForResult(intent, 0);
        }

        private void OvLV_Anexos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            AbreAnexo(listAnexos[e.Position]);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.viagem_consulta_adicionar, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMNU_Viagem_Adicionar)
            {
                AbreAnexo(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
        }
    }
}
