using System.Collections.Generic;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    public class ItemDcTimeLineOportunidade
    {
        public List<CRM.Entidades.container.VisualizarOportunidade.IconeClass> Icones { get; set; }
        public string IdObjeto { get; set; }
        public long IdOrigem { get; set; }
        public OportunidadeAtividade ObjetoOrigem { get; set; }
        public TipoOporacaoOportunidadeTimeLineEnum Operacao { get; set; }
        public string Titulo { get; set; }
        public string ValorAtual { get; set; }
    }
}
