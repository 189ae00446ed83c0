/*
 * Shows the restriction records of one location, newest first, with an empty-state view when there
 * are none. It opens RestricaoLocalParceiroActivity to edit a tapped record or to create a new
 * one. preencheListLocalRestricao stores the repository result on the shared
 * RegraLocal.local.listLocalRestricao. The edit screen looks up existing records in that list, so
 * the list must be filled before a record is opened. The list is reloaded on creation and after
 * each returned result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.localtiporestricao;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.local;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using System;
using System.Linq;
using Activity = Android.App.Activity;

namespace com.pelnedex.crm.activities.local
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "ConsultaRestricaoLocalParceiroActivity")]
    public class ConsultaRestricaoLocalParceiroActivity : CRMActivity
    {
        private LocalTipoRestricaoRepository LocalTipoRestricaoDAO = LocalTipoRestricaoRepository.Instance;

        private ListView ovLV_Restricoes { get => FindViewById<ListView>(Resource.Id.ovLV_Restricoes); }
        private LinearLayout ovEmpty { get => FindViewById<LinearLayout>(Resource.Id.ovEmpty); }

        private long IdLocalRestricao;
        private long IdLocal;

        public ConsultaRestricaoLocalParceiroActivity() : base(2131561388, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.AF_ListaGenerica);

            // Convert.ToInt64 returns 0 for a null string, so a missing idLocal becomes 0.
            IdLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));
            IdLocalRestricao = Convert.ToInt64(Intent.GetStringExtra("idLocalRestricao"));

            ovLV_Restricoes.ItemClick += ovLV_Restricoes_ItemClick;
            preencheListLocalRestricao();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            preencheListLocalRestricao();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.AA_ConsultaParceiro, menu);
            // The new-record item is always visible on this screen.
            menu.FindItem(Resource.Id.ovMI_Novo).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMI_Novo)
            {
                var intent = new Intent(this, typeof(RestricaoLocalParceiroActivity));
                // An empty restriction id makes the edit screen treat the record as new. idLocal
                // is passed so the new record is tied to this location.
                intent.PutExtra("idLocalRestricao", "");
                intent.PutExtra("idLocal", IdLocal.ToString());
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Restricoes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position).Cast<LocalTipoRestricao>();

            // Only the restriction id is sent. The edit screen takes the rest of the record from
            // the shared list filled below.
            IdLocalRestricao = item.IDLocalTipoRestricao;

            var it = new Intent(this, typeof(RestricaoLocalParceiroActivity));
            it.PutExtra("idLocalRestricao", IdLocalRestricao.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        /// <summary>
        /// Replaces the shared restriction list with the repository result for IdLocal. The
        /// emptiness check uses that whole result. The adapter shows only entries whose IDLocal
        /// matches, ordered by DataHoraCadastro descending, so the most recently saved record comes
        /// first.
        /// </summary>
        public void preencheListLocalRestricao()
        {
            RegraLocal.local.listLocalRestricao = LocalTipoRestricaoDAO.GetLocalTipoRestricao(IdLocal);

            if (RegraLocal.local.listLocalRestricao.Count > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                ovLV_Restricoes.Adapter = new LocalTipoRestricaoAdapter(this, RegraLocal.local.listLocalRestricao.Where(s => s.IDLocal == IdLocal).OrderByDescending(s => s.DataHoraCadastro).ToList());
                return;
            }
            // Clearing the adapter removes stale rows before the empty-state view is shown.
            ovLV_Restricoes.Adapter = null;
            ovEmpty.Visibility = Android.Views.ViewStates.Visible;
        }
    }
}
