using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;

namespace com.pelnedex.crm.adapters.endless
{
    /// <summary>
    /// Endless list whose loader answers at once (not a Task): see InfinitoAdapterAsync. The last
    /// argument, when given, is called with each page after it is added.
    /// </summary>
    public class InfinitoAdapter<T> : InfinitoAdapterAsync<T>
    {
        public InfinitoAdapter(IListAdapter actualAdapter, int batchSize, Func<object[], List<T>> selectionAction, object[] parametros, Action<List<T>> aoCarregarPagina = null)
            : base(actualAdapter, batchSize, selectionAction == null ? null : (Func<object[], Task<List<T>>>)(p => Task.FromResult(selectionAction(p))), parametros, aoCarregarPagina) { }
    }
}
