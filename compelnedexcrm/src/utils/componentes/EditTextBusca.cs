using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// A text field that searches as the user types: from Threshold characters on, the text goes to
    /// TextChangedAsync, the list it answers is offered, and the item picked reaches ItemClick (its
    /// Parent holds the list, so GetItemAtPosition gives the item). TextoFiltro writes the text of a
    /// value already chosen without searching for it.
    /// </summary>
    public static class EditTextBusca
    {
        private sealed class Estado
        {
            public int Threshold = 2;
            public string TextoFiltro;
            public EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
            public Func<string, Task<IList>> TextChangedAsync;
            public bool Ligado;
            public bool Silencioso;
            public bool Buscando;
        }

        private static readonly ConditionalWeakTable<EditText, Estado> estados = new ConditionalWeakTable<EditText, Estado>();

        extension(EditText campo)
        {
            /// <summary>Characters typed before the search starts.</summary>
            public int Threshold
            {
                get => estados.GetOrCreateValue(campo).Threshold;
                set => estados.GetOrCreateValue(campo).Threshold = value;
            }

            /// <summary>The text of the value chosen; written to the field without a search.</summary>
            public string TextoFiltro
            {
                get => estados.GetOrCreateValue(campo).TextoFiltro;
                set
                {
                    var estado = estados.GetOrCreateValue(campo);
                    estado.TextoFiltro = value;
                    EscreveSemBuscar(campo, estado, value ?? string.Empty);
                }
            }

            /// <summary>Told the item picked from the list the search answered.</summary>
            public EventHandler<AdapterView.ItemClickEventArgs> ItemClick
            {
                get => estados.GetOrCreateValue(campo).ItemClick;
                set
                {
                    var estado = estados.GetOrCreateValue(campo);
                    estado.ItemClick = value;
                    Liga(campo, estado);
                }
            }

            /// <summary>The search: given the text typed, answers the items to offer.</summary>
            public Func<string, Task<IList>> TextChangedAsync
            {
                get => estados.GetOrCreateValue(campo).TextChangedAsync;
                set
                {
                    var estado = estados.GetOrCreateValue(campo);
                    estado.TextChangedAsync = value;
                    Liga(campo, estado);
                }
            }
        }

        private static void EscreveSemBuscar(EditText campo, Estado estado, string texto)
        {
            bool anterior = estado.Silencioso;
            estado.Silencioso = true;
            try
            {
                campo.Text = texto;
            }
            finally
            {
                estado.Silencioso = anterior;
            }
        }

        private static void Liga(EditText campo, Estado estado)
        {
            if (estado.Ligado) return;
            estado.Ligado = true;
            campo.TextChanged += async (s, e) => await Busca(campo, estado);
        }

        private static async Task Busca(EditText campo, Estado estado)
        {
            // Text written by the field itself (a value chosen, the "consulting" notice of the
            // search) starts no search.
            if (estado.Silencioso || estado.Buscando || estado.TextChangedAsync == null) return;
            string texto = campo.Text ?? string.Empty;
            if (texto.Length < estado.Threshold || texto == estado.TextoFiltro) return;

            IList lista;
            estado.Buscando = true;
            try
            {
                lista = await estado.TextChangedAsync(texto);
            }
            finally
            {
                estado.Buscando = false;
            }
            if (lista == null || lista.Count == 0) return;

            var itens = lista.Cast<object>().ToList();
            var descricoes = itens.Select(i => i?.ToString() ?? string.Empty).ToArray();
            new AlertDialog.Builder(campo.Context)
                .SetItems(descricoes, (d, a) =>
                {
                    var listView = new ListView(campo.Context);
                    listView.Adapter = new ArrayAdapter(campo.Context, Android.Resource.Layout.SimpleListItem1, itens);
                    bool anterior = estado.Silencioso;
                    estado.Silencioso = true;
                    try
                    {
                        estado.ItemClick?.Invoke(campo, new AdapterView.ItemClickEventArgs(listView, null, a.Which, a.Which));
                    }
                    finally
                    {
                        estado.Silencioso = anterior;
                    }
                })
                .Show();
        }
    }
}
