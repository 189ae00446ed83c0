using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.multi_seletor;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.viagem;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// Picks the occupants of a trip request. The choice lives in RegraViagem.Ocupantes (checked
    /// items), which the trip's save writes; the first time the list is built from the trip's
    /// saved occupants (or its traveller) plus the other active users, unchecked.
    /// </summary>
    [Activity(Label = "SeletorOcupanteActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SeletorOcupanteActivity : CRMActivity
    {
        private ListView ovLV_Ocupantes => FindViewById<ListView>(Resource.Id.ovLV_Ocupantes);

        public SeletorOcupanteActivity() : base(Resource.String.ocupantes_titulo, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_seletor_ocupante);
            if (RegraViagem.Ocupantes == null || RegraViagem.Ocupantes.Count == 0)
                RegraViagem.Ocupantes = CarregaOcupantes();

            ovLV_Ocupantes.Adapter = new MultiSeletorAdapter(this, RegraViagem.Ocupantes);
            ovLV_Ocupantes.ItemClick += OvLV_Ocupantes_ItemClick;
        }

        private List<IMultiSeletor> CarregaOcupantes()
        {
            List<Ocupanteviagem> ocupantes = new List<Ocupanteviagem>();
            if (RegraViagem.viagem?.idViagem != null)
                ocupantes = ViagemRepository.Instance.FindOcupantes(RegraViagem.viagem.idViagem.Value);

            foreach (var usuario in UsuarioRepository.Instance.findUsuariosAtivos())
            {
                if (ocupantes.Any(o => o.Id == usuario.Id))
                    continue;
                ocupantes.Add(new Ocupanteviagem { Id = usuario.Id, Usuario = usuario.Nome, Login = usuario.Login, Checked = false });
            }
            return ocupantes.Cast<IMultiSeletor>().ToList();
        }

        private void OvLV_Ocupantes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var ocupante = RegraViagem.Ocupantes[e.Position];
            ocupante.Checked = !ocupante.Checked;
            ((BaseAdapter)ovLV_Ocupantes.Adapter).NotifyDataSetChanged();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form_confirmacao, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_confirmar)
            {
                SetResult(Result.Ok);
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
