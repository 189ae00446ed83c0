using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.repository.produto;

namespace com.pelnedex.crm.activities.maquinasavenda
{
    /// <summary>
    /// Product groups (product classes) filter of the machines-for-sale search; returns "idsGrupo"
    /// and "descricaoGrupo".
    /// </summary>
    [Activity(Label = "GruposDeProdutoMaquinasActivity")]
    public class GruposDeProdutoMaquinasActivity : SelecaoMultiplaMaquinasActivity
    {
        public GruposDeProdutoMaquinasActivity() : base(Resource.String.maquinasavenda_grupos) { }

        protected override string ExtraIds => "idsGrupo";
        protected override string ExtraDescricao => "descricaoGrupo";

        protected override async Task<List<KeyValuePair<long, string>>> CarregaItensAsync()
        {
            var classes = await ProdutoRepository.Instance.GetClassesDeProdutoDeProdutosAsync();
            return classes.Select(c => new KeyValuePair<long, string>(c.idClasseDeProduto, c.descricao)).ToList();
        }
    }
}
