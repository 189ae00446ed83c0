using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.adapters.endless
{
    /// <summary>
    /// Endless list: wraps the screen's adapter (an ArrayAdapter of T) and, when the list shows
    /// its last row, brings in the next batch. Without a loader the rows already in the wrapped
    /// adapter are shown batchSize at a time; with one, the loader is called with the screen's
    /// parameter array whose last element is the offset of the next page (advanced by batchSize
    /// each time), and the rows it returns are added to the wrapped adapter. An empty page ends
    /// the paging.
    /// </summary>
    public class InfinitoAdapterAsync<T> : BaseAdapter
    {
        private readonly IListAdapter actualAdapter;
        private readonly int batchSize;
        private readonly Func<object[], Task<List<T>>> selectionAction;
        private readonly Action<List<T>> aoCarregarPagina;
        private object[] parametros;
        private int exibidos;
        private bool carregando;
        private bool fimDosRegistros;

        public InfinitoAdapterAsync(IListAdapter actualAdapter, int batchSize = 50, Func<object[], Task<List<T>>> selectionAction = null, object[] parametros = null)
            : this(actualAdapter, batchSize, selectionAction, parametros, null) { }

        protected InfinitoAdapterAsync(IListAdapter actualAdapter, int batchSize, Func<object[], Task<List<T>>> selectionAction, object[] parametros, Action<List<T>> aoCarregarPagina)
        {
            this.actualAdapter = actualAdapter;
            this.batchSize = batchSize;
            this.selectionAction = selectionAction;
            this.parametros = parametros;
            this.aoCarregarPagina = aoCarregarPagina;
            // With a loader, everything loaded so far is shown; without one, the first batch.
            exibidos = selectionAction != null ? actualAdapter.Count : Math.Min(batchSize, actualAdapter.Count);
            actualAdapter.RegisterDataSetObserver(new Observador(this));
        }

        public override int Count => Math.Min(exibidos, actualAdapter.Count);

        /// <summary>
        /// The items the wrapped adapter holds so far (every page loaded, shown or not yet).
        /// </summary>
        public List<T> GetItems()
        {
            var itens = new List<T>();
            for (int i = 0; i < actualAdapter.Count; i++)
            {
                if (actualAdapter is ArrayAdapter<T> arrayAdapter)
                    itens.Add(arrayAdapter.GetItem(i));
                else if (actualAdapter is BaseAdapter<T> baseAdapter)
                    itens.Add(baseAdapter[i]);
            }
            return itens;
        }

        public override Java.Lang.Object GetItem(int position) => actualAdapter.GetItem(position);

        public override long GetItemId(int position) => actualAdapter.GetItemId(position);

        public override int ViewTypeCount => actualAdapter.ViewTypeCount;

        public override int GetItemViewType(int position) => actualAdapter.GetItemViewType(position);

        public override bool IsEnabled(int position) => actualAdapter.IsEnabled(position);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = actualAdapter.GetView(position, convertView, parent);
            if (position == Count - 1)
                CarregaMais(parent);
            return view;
        }

        private void CarregaMais(View lista)
        {
            if (carregando) return;

            if (exibidos < actualAdapter.Count)
            {
                exibidos = Math.Min(exibidos + batchSize, actualAdapter.Count);
                Posta(lista, NotifyDataSetChanged);
                return;
            }

            if (selectionAction == null || fimDosRegistros) return;

            carregando = true;
            object[] proximaPagina = ProximaPagina();
            Task.Run(async () =>
            {
                List<T> pagina;
                try
                {
                    pagina = await selectionAction(proximaPagina);
                }
                catch
                {
                    pagina = null;
                }

                Posta(lista, () =>
                {
                    if (pagina == null || pagina.Count == 0)
                        fimDosRegistros = true;
                    else
                    {
                        exibidos += pagina.Count;
                        if (actualAdapter is ArrayAdapter<T> arrayAdapter)
                            arrayAdapter.AddAll(pagina);
                        aoCarregarPagina?.Invoke(pagina);
                    }
                    carregando = false;
                    NotifyDataSetChanged();
                });
            });
        }

        /// <summary>The screen's parameters with the last one (the offset) moved to the next page.</summary>
        private object[] ProximaPagina()
        {
            if (parametros == null || parametros.Length == 0)
                parametros = new object[] { actualAdapter.Count };
            else
                parametros[parametros.Length - 1] = Convert.ToInt32(parametros[parametros.Length - 1]) + batchSize;
            return parametros;
        }

        private static void Posta(View lista, Action acao)
        {
            if (lista != null)
                lista.Post(acao);
            else
                acao();
        }

        private class Observador : Android.Database.DataSetObserver
        {
            private readonly InfinitoAdapterAsync<T> adapter;

            public Observador(InfinitoAdapterAsync<T> adapter) { this.adapter = adapter; }

            public override void OnChanged() => adapter.NotifyDataSetChanged();

            public override void OnInvalidated() => adapter.NotifyDataSetInvalidated();
        }
    }
}
