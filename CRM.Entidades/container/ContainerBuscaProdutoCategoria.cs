using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoCategoria
    {
        public long IDPRODUTOCATEGORIA { get; set; }
        public string PRODUTO { get; set; }
        public CategoriaTipoDeNegociacao CATEGORIA { get; set; }
    }
}
