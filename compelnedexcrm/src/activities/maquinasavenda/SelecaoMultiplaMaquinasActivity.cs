using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.activities.maquinasavenda
{
    /// <summary>
    /// Shared base of the filter pickers of the machines-for-sale search: a list with check boxes
    /// of (id, description) pairs, the ids already chosen come in the intent as a comma-separated
    /// list, and "OK" returns the chosen ids and descriptions under the given extra names.
    /// </summary>
    public abstract class SelecaoMultiplaMaquinasActivity : CRMActivity
    {
        private ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.selecaomaquinas_LV_Itens);
        private List<KeyValuePair<long, string>> itens = new List<KeyValuePair<long, string>>();

        protected abstract string ExtraIds { get; }
        protected abstract string ExtraDescricao { get; }
        protected abstract Task<List<KeyValuePair<long, string>>> CarregaItensAsync();

        protected SelecaoMultiplaMaquinasActivity(int titulo) : base(titulo, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_selecao_multipla_maquinas);
            ovLV_Itens.ChoiceMode = ChoiceMode.Multiple;

            itens = await CarregaItensAsync();
            ovLV_Itens.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItemMultipleChoice, itens.Select(i => i.Value).ToList());

            var escolhidos = (Intent.GetStringExtra(ExtraIds) ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            for (int i = 0; i < itens.Count; i++)
                ovLV_Itens.SetItemChecked(i, escolhidos.Contains(itens[i].Key.ToString()));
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
                var marcados = ovLV_Itens.CheckedItemPositions;
                var escolhidos = itens.Where((x, i) => marcados.Get(i)).ToList();

                var retorno = new Intent();
                retorno.PutExtra(ExtraIds, string.Join(",", escolhidos.Select(x => x.Key)));
                retorno.PutExtra(ExtraDescricao, string.Join(", ", escolhidos.Select(x => x.Value)));
                SetResult(Result.Ok, retorno);
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
