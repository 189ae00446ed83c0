/*
 * Multi-selection picker for the branches linked to the current user, returning the chosen branch
 * ids to the caller. The caller passes the current selection in listFilialSelecionados.
 * SelecionarServicos loads the branches, puts an "all" row with id -1 at the top, checks the rows
 * whose ids appear in that string and records them in listEscolhidos. Tapping a row adds or
 * removes its branch, and tapping the "all" row sets every row to that row's state. The OK action
 * returns the chosen ids under the same extra key and finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.consultacomissao
{
    [Activity(Label = "ConsultaServicoActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaComissaoFilialActivity : CRMActivity
    {
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        private ListView ovLV_Filial => FindViewById<ListView>(Resource.Id.ovLV_Filial);

        /// <summary>
        /// Holds the rows in adapter order, while listEscolhidos holds the ones currently chosen.
        /// </summary>
        List<Filial> list = new List<Filial>();
        List<Filial> listEscolhidos = new List<Filial>();

        string listServicosSelecionados = "";

        public ConsultaComissaoFilialActivity() : base(Resource.String.txtFilial, "", true)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consultacomissao_filial);

            ovLV_Filial.ItemClick += OvLV_Servico_ItemClick;

            // Expected as ids joined by commas, such as "3,7".
            listServicosSelecionados = Intent.GetStringExtra("listFilialSelecionados");

            SelecionarServicos();
        }

        void OvLV_Servico_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Filial filial = e.Parent.GetItemAtPosition(e.Position).Cast<Filial>();

            // Records the row's checked state as the list reports it at the time of the tap.
            AdicionaFilialLista(filial, ((CheckedTextView)e.View).Checked);

            // For the "all" row, SelecionarTodos rebuilds the selection and replaces what the line
            // above did.
            if (filial.IDFilial == -1)
                SelecionarTodos(e.View);

        }

        void SelecionarTodos(View view)
        {
            // Starting from an empty selection means checking "all" leaves every branch chosen
            // once, the -1 row included, and unchecking it leaves none.
            listEscolhidos.Clear();

            CheckedTextView cbSelecionado = (CheckedTextView)view;

            var qtdFilial = ovLV_Filial.Count;

            for (int i = 0; i < qtdFilial; i++)
            {
                ovLV_Filial.SetItemChecked(i, cbSelecionado.Checked);

                // Indexes list by row position, which relies on the adapter having been built from
                // list in the same order.
                AdicionaFilialLista(list[i], cbSelecionado.Checked);
            }
        }

        void SelecionarServicos()
        {
            list.Clear();

            list = new FilialBO().GetFiliaisVinculadasAoUsuario(Contexto.Instance.IDUsuario, true);

            // The "all" row is only added when the user has at least one branch.
            if (list.Count > 0)
                list.Insert(0, new Filial { IDFilial = -1, Descricao = GetString(Resource.String.hintConsultaTodos) });

            // With the string "3,7", only branches 3 and 7 are flagged; the -1 row is flagged only
            // when "-1" itself is in the string.
            list.ForEach(x => x.Checked = listServicosSelecionados.Split(',').Contains(x.IDFilial.ToString()));

            ovLV_Filial.ChoiceMode = ChoiceMode.Multiple;

            ovLV_Filial.Adapter = getArrayAdapter(this, list, Android.Resource.Layout.SimpleListItemMultipleChoice);

            if (ovLV_Filial.Adapter.Count > 0)
                ovEmpty.Visibility = ViewStates.Gone;
            else
                ovEmpty.Visibility = ViewStates.Visible;

            for (int i = 0; i < ovLV_Filial.Count; i++)
            {
                Filial vstFilial = ovLV_Filial.GetItemAtPosition(i).Cast<Filial>();

                // Each row whose branch is flagged in list is checked in the view and recorded as
                // chosen.
                if (list.Where(s => s.Checked).Contains(vstFilial))
                {
                    ovLV_Filial.SetItemChecked(i, true);
                    AdicionaFilialLista(vstFilial, true);
                }
            }
        }

        private void AdicionaFilialLista(Filial filialEscolida, bool adiciona)
        {
            // Adds the branch when asked to and it is absent; in every other case it is removed.
            if (adiciona && !listEscolhidos.Contains(filialEscolida))
                listEscolhidos.Add(filialEscolida);
            else
                listEscolhidos.Remove(filialEscolida);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_padrao, menu);

            menu.FindItem(Resource.Id.acaoOk).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.acaoOk)
            {
                Intent intent = new Intent();
                // Ids are joined in the order they were chosen, giving "-1,3,7" after choosing
                // "all" with branches 3 and 7; the key matches the input extra, so the caller can
                // pass it back in.
                intent.PutExtra("listFilialSelecionados", string.Join(",", listEscolhidos.Select(s => s.IDFilial)));
                SetResult(Result.Ok, intent);

                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
