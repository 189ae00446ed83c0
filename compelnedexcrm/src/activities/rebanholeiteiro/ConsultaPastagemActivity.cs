/*
 * Shows the pasture products found for one partner, inspection and year as a multi-choice list and
 * returns the chosen product IDs to the caller. OnCreate reads the preselected IDs, inspection and
 * year from the Intent, resolves the partner ID, and then builds the list. Clicks keep
 * listSelecionados in step with the checked rows and update the static
 * RebanhoPastagemGraficoActivity.SelecionouTodos flag. A row with IDPastagemProduto -1 stands for
 * "all", and toggling it checks or unchecks every row. Confirming joins the selected IDs with
 * commas into the result Intent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using Atendimento = com.pelnedex.crm.domain.atendimento.Atendimento;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = nameof(ConsultaPastagemActivity), ConfigurationChanges =
        Android.Content.PM.ConfigChanges.Orientation
        | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPastagemActivity : CRMActivity
    {
        private int ANO;
        private long IdVistoria, IDParceiro;

        /// <summary>
        /// Each access runs FindViewById again, so these views can only be used after
        /// SetContentView in OnCreate.
        /// </summary>
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        private ListView ovLV_PastagemList => FindViewById<ListView>(Resource.Id.ovLV_PastagemList);

        private PastagemProdutoRepository PastagemProdutoDAO = PastagemProdutoRepository.Instance;

        /// <summary>
        /// Holds the adapter's items in display order, so list[i] matches list view position i.
        /// </summary>
        List<PastagemProduto> list = new List<PastagemProduto>();
        /// <summary>
        /// The products currently checked, in the order they were added.
        /// </summary>
        List<PastagemProduto> listSelecionados = new List<PastagemProduto>();
        /// <summary>
        /// Comma-separated IDs that arrive checked, for example "5,7".
        /// </summary>
        private string listCategoriasSelecionadas = "";

        public ConsultaPastagemActivity() : base(Resource.String.title_activity_consultapastagem, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
            {
                return;
            }

            // The layout must be set before the view properties are touched.
            SetContentView(Resource.Layout.layout_activity_consultapastagem);

            ovLV_PastagemList.ItemClick += ovLV_Pastagem_ItemClick;
            listCategoriasSelecionadas = Intent.GetStringExtra("LISTPASTAGEMPRODUTOSELECIONADA");
            IdVistoria = Convert.ToInt64(Intent.GetStringExtra("IDVISTORIA"));
            ANO = Convert.ToInt32(Intent.GetStringExtra("ANO"));
            IDParceiro = RegraAtendimento.atendimento.idParceiro;

            // A partner ID of 0 from the current attendance means none is set, so it is taken from
            // the attendance linked to the inspection instead.
            if (IDParceiro == 0)
            {
                VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(IdVistoria);
                Atendimento atendimento = AtendimentoRepository.Instance.GetPorID(vistoriaRebanhoLeiteiro.IDAtendimento);
                IDParceiro = atendimento.idParceiro;
            }

            SelecionarPastagemProduto();
        }

        void ovLV_Pastagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            PastagemProduto PastagemProdutoSelecionado = ObjectTypeHelper.Cast<PastagemProduto>(e.Parent.GetItemAtPosition(e.Position));
            AdicionaPastagemProdutoLista(PastagemProdutoSelecionado, ((CheckedTextView)e.View).Checked);

            // The flag turns true when every row is selected, or when every real row is selected
            // with the "all" row left out. Example: "all" plus three products, with the three
            // products selected, gives 3 == 3, so the flag is true.
            if (list.Count() == listSelecionados.Count() || list.Where(x => x.IDPastagemProduto != -1).Count() == listSelecionados.Where(x => x.IDPastagemProduto != -1).Count())
            {
                RebanhoPastagemGraficoActivity.SelecionouTodos = true;
            }
            else
            {
                RebanhoPastagemGraficoActivity.SelecionouTodos = false;
            }

            if (PastagemProdutoSelecionado.IDPastagemProduto == -1)
            {
                SelecionarTodos(e.View);
            }
        }

        /// <summary>
        /// Empties the selection, then gives every row the checked state of the clicked "all" row.
        /// Rows are added when it is checked and removed when it is not.
        /// </summary>
        private void SelecionarTodos(View view)
        {
            listSelecionados.Clear();

            CheckedTextView vw = (CheckedTextView)view;
            int i = 0, count = ovLV_PastagemList.Count;
            while (i < count)
            {
                ovLV_PastagemList.SetItemChecked(i, vw.Checked);
                AdicionaPastagemProdutoLista(list[i], vw.Checked);
                i++;
            }

            RebanhoPastagemGraficoActivity.SelecionouTodos = true;
        }
        private void SelecionarPastagemProduto()
        {
            list.Clear();
            // A null result is replaced by an empty list, so the code below never needs a null
            // check.
            list = PastagemProdutoDAO.GetListPastagensProdutoresAno(IDParceiro, IdVistoria, ANO) ?? new List<PastagemProduto>();

            if (list.Count > 0)
            {
                // The "all" row is only added when there are real products, so an empty result
                // shows the empty view rather than a lone "all" row.
                list.Insert(0, new PastagemProduto() { IDPastagemProduto = -1, Descricao_Produto = GetString(Resource.String.label_todos) });
            }

            // Each item is checked when its ID text appears among the comma-split preselected IDs.
            // With "5,7", products 5 and 7 are checked, and "-1" would also check the "all" row.
            list.ForEach(x => x.check = listCategoriasSelecionadas.Split(',').Contains(x.IDPastagemProduto.ToString()));
            ovLV_PastagemList.ChoiceMode = ChoiceMode.Multiple;
            ovLV_PastagemList.Adapter = getArrayAdapter(this, list, Android.Resource.Layout.SimpleListItemMultipleChoice);

            if (ovLV_PastagemList.Adapter.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }

            // Restores the checked state on screen and fills listSelecionados from the items
            // marked as checked above.
            for (int i = 0; i < ovLV_PastagemList.Count; i++)
            {
                PastagemProduto PastagemProduto = ObjectTypeHelper.Cast<PastagemProduto>(ovLV_PastagemList.GetItemAtPosition(i));
                if (list.Where(s => s.check).Contains(PastagemProduto))
                {
                    ovLV_PastagemList.SetItemChecked(i, true);
                    AdicionaPastagemProdutoLista(PastagemProduto, true);
                }
            }
        }
        /// <summary>
        /// Adds the item when adiciona is true and it is not yet present. In every other case the
        /// item is removed, including when adiciona is true and the item is already there.
        /// </summary>
        private void AdicionaPastagemProdutoLista(PastagemProduto PastagemProdutoSelecionado, bool adiciona)
        {
            if (adiciona && !listSelecionados.Contains(PastagemProdutoSelecionado))
            {
                listSelecionados.Add(PastagemProdutoSelecionado);
            }
            else
            {
                listSelecionados.Remove(PastagemProdutoSelecionado);
            }
        }

      public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.error_menu, menu);
            menu.FindItem(Resource.Id.action_confirmar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_confirmar)
            {
                // Confirmation needs at least one selected ID other than 0. The -1 "all" row
                // counts, and it is included in the output, so "all" plus 5 and 7 gives "-1,5,7".
                if (listSelecionados.Where(c => c.IDPastagemProduto != 0).ToList().Count() > 0)
                {
                    Intent i = new Intent();
                    i.PutExtra("LISTPASTAGEMPRODUTOSELECIONADA", string.Join(",", listSelecionados.Select(s => s.IDPastagemProduto)));
                    i.PutExtra("LISTPASTAGEMPRODUTOSELECIONADA", string.Join(",", listSelecionados.Select(s => s.IDPastagemProduto)));
                    SetResult(Result.Ok, i);
                    Finish();

                }
                else
                {
                    // With nothing to return, a message is shown and the screen stays open.
                    DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_NAO_EXISTE_INFORMACAO, DCMessagePosition.BOTTOM);
                }
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
