using System.Collections.Generic;
using System.Linq;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A purchase group with a member partner, as GrupoDeCompraDAO reads it (one row per group and
    /// member); a group's card holds its members' rows in Parceiros.
    /// </summary>
    public class ContainerRelatorioGrupoDeCompraConsulta
    {
        public long? IDTipoGrupoDeCompra { get; set; }
        /// <summary>The group type's description (DESCRICAOTIPOGRUPODECOMPRA).</summary>
        public string DescricaoTipoGrupoDeCompra { get; set; }
        public string TipoGrupoDeCompraDescricao => DescricaoTipoGrupoDeCompra;
        public long IDGrupoDeCompra { get; set; }
        public string DescricaoGrupoDeCompra { get; set; }
        public long? IDParceiroSuperior { get; set; }
        public string NomeParceiroSuperior { get; set; }
        public long? IDParceiro { get; set; }
        public string NomeParceiro { get; set; }
        public decimal? AreaCultivavel { get; set; }
        /// <summary>The group's member rows.</summary>
        public List<ContainerRelatorioGrupoDeCompraConsulta> Parceiros { get; set; }
        public int QuantidadeParceiros => Parceiros?.Count ?? 0;
        public decimal AreaCultivavelTotalParceiros => Parceiros?.Sum(p => p.AreaCultivavel ?? 0) ?? 0;
    }
}
