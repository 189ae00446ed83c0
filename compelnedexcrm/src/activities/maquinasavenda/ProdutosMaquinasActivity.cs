using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.repository.pedido;
using CRM.DAO;

namespace com.pelnedex.crm.activities.maquinasavenda
{
    /// <summary>
    /// Products filter of the machines-for-sale search, limited to the groups chosen ("idsGrupo");
    /// returns "idsProduto" and "descricaoProduto".
    /// </summary>
    [Activity(Label = "ProdutosMaquinasActivity")]
    public class ProdutosMaquinasActivity : SelecaoMultiplaMaquinasActivity
    {
        public ProdutosMaquinasActivity() : base(Resource.String.maquinasavenda_produtos) { }

        protected override string ExtraIds => "idsProduto";
        protected override string ExtraDescricao => "descricaoProduto";

        protected override async Task<List<KeyValuePair<long, string>>> CarregaItensAsync()
        {
            var grupos = (Intent.GetStringExtra("idsGrupo") ?? string.Empty).Split(',')
                .Select(s => long.TryParse(s.Trim(), out var id) ? id : (long?)null)
                .Where(id => id.HasValue).Select(id => id.Value).ToList();

            var produtos = await PedidoRepository.Instance.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, null, false, null, grupos.Count > 0 ? grupos : null);
            return produtos.Select(p => new KeyValuePair<long, string>(p.idProduto, p.descricao)).ToList();
        }
    }
}
