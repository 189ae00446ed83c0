/*
 * Lets the user pick several animal categories from a multiple-choice list and returns the chosen
 * IDs as one comma-separated string. OnCreate reads the earlier choice from the
 * "listCategoriasSelecionadas" extra. SelecionarCategoriaAnimal then loads the categories, puts an
 * "all" row with ID -1 first and pre-checks the rows named in that string. Row clicks and the
 * "all" toggle keep listSelecionados in step with the ListView's check states through
 * AdicionaCategoriaAnimalLista. Saving joins the selected IDs under the same extra name and
 * finishes with Result.Ok, so the caller can pass the result back in on a later visit.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaCategoriaAnimalActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaCategoriaAnimalActivity : CRMActivity
    {
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        private ListView ovLV_CategoriaAnimal => FindViewById<ListView>(Resource.Id.ovLV_CategoriaAnimal);
        private CategoriaAnimalRepository categoriaAnimalDAO = CategoriaAnimalRepository.Instance;
        private List<CategoriaAnimal> list = new List<CategoriaAnimal>();
        /// <summary>
        /// Selected categories in the order they were ticked; this list, not the ListView's check
        /// states, is what gets saved.
        /// </summary>
        private List<CategoriaAnimal> listSelecionados = new List<CategoriaAnimal>();
        string listCategoriasSelecionadas = "";
        public ConsultaCategoriaAnimalActivity() : base(2131561299, "", true, false) { }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.ConsultaCategoriaAnimalActivity);
            ovLV_CategoriaAnimal.ItemClick += ovLV_CategoriaAnimal_ItemClick;
            listCategoriasSelecionadas = Intent.GetStringExtra("listCategoriasSelecionadas");
            SelecionarCategoriaAnimal();
        }
        private void ovLV_CategoriaAnimal_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Colocar o item selecionado em um objeto CategoriaAnimal
            var categoriaSelecionada = ObjectTypeHelper.Cast<CategoriaAnimal>(e.Parent.GetItemAtPosition(e.Position));
            // Reads the row's checked state as it stands after the click, so ticking adds the
            // category and unticking removes it.
            AdicionaCategoriaAnimalLista(categoriaSelecionada, ((CheckedTextView)e.View).Checked);
            if (categoriaSelecionada.IDCategoriaAnimal == -1)
            {
                // The "all" row (ID -1) copies its own new state to every row.
                SelecionarTodos(e.View);
            }
        }
        private void SelecionarTodos(View view)
        {
            // Cleared first so re-adding every row starts from nothing; position i matches list[i]
            // because the adapter is built from list, and the "all" row at position 0 is added
            // too.
            listSelecionados.Clear();
            var checkedTextView = ((CheckedTextView)view);
            for (int i = 0; i < ovLV_CategoriaAnimal.Count; i++)
            {
                ovLV_CategoriaAnimal.SetItemChecked(i, checkedTextView.Checked);
                AdicionaCategoriaAnimalLista(list[i], checkedTextView.Checked);
            }
        }

        private void SelecionarCategoriaAnimal()
        {
            list.Clear();
            list = categoriaAnimalDAO.Select();
            if (list.Count > 0)
            {
                // Only added when there are categories, so an empty repository shows the empty
                // view rather than a lone "all" row.
                list.Insert(0, new CategoriaAnimal { IDCategoriaAnimal = -1, Descricao = GetString(Resource.String.all_all) });
            }
            // Seta o check de categoriaAnimal
            list.ForEach(x => x.check = listCategoriasSelecionadas.Split(',').Contains(x.IDCategoriaAnimal.ToString()));

            ovLV_CategoriaAnimal.ChoiceMode = ChoiceMode.Multiple;
            ovLV_CategoriaAnimal.Adapter = getArrayAdapter(this, list, Android.Resource.Layout.SimpleListItemMultipleChoice);
            ovEmpty.Visibility = ovLV_CategoriaAnimal.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            for (int i = 0; i < ovLV_CategoriaAnimal.Count; i++)
            {
                var item = ObjectTypeHelper.Cast<CategoriaAnimal>(ovLV_CategoriaAnimal.GetItemAtPosition(i));
                // Each pre-checked row is both ticked in the ListView and added to
                // listSelecionados, so a save without further clicks returns the incoming
                // selection.
                if (list.Where(s => s.check).Contains(item))
                {
                    ovLV_CategoriaAnimal.SetItemChecked(i, true);
                    AdicionaCategoriaAnimalLista(item, true);
                }
            }
        }
        private void AdicionaCategoriaAnimalLista(CategoriaAnimal categoriaSelecionada, bool adiciona)
        {
            if (adiciona && !listSelecionados.Contains(categoriaSelecionada))
            {
                listSelecionados.Add(categoriaSelecionada);
            }
            else
            {
                listSelecionados.Remove(categoriaSelecionada);
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }

            // Inflate the menu; this adds items to the action bar if it is present.
            MenuInflater.Inflate(Resource.Menu.SalvarCancelarMenu, menu);

            menu.FindItem(Resource.Id.mi_save).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);

        } // OnCreateOptionsMenu

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_save)
            {
                // The "all" row's -1 passes this filter and is joined too, giving e.g. "-1,3,7",
                // which re-checks the "all" row when passed back in.
                if (listSelecionados.Where(c => c.IDCategoriaAnimal != 0).ToList().Count > 0)
                {
                    var intent = new Android.Content.Intent();
                    intent.PutExtra("listCategoriasSelecionadas", string.Join(",", listSelecionados.Select(s => s.IDCategoriaAnimal)));
                    SetResult(Result.Ok, intent);
                    Finish();
                }
                else
                {
                    // With nothing selected the screen stays open and only shows this message.
                    DCUtils.MostraMensagem(String.Empty, Resource.String.erro_preencha_campo_categoria);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

    }

}
