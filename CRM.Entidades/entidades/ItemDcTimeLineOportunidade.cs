using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    public class ItemDcTimeLineOportunidade
    {
        public string Icones { get; set; }
        public string IdObjeto { get; set; }
        public long IdOrigem { get; set; }
        public string ObjetoOrigem { get; set; }
        public TipoOporacaoOportunidadeTimeLineEnum Operacao { get; set; }
        public string Titulo { get; set; }
        public string ValorAtual { get; set; }
    }
}
