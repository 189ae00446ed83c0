using System;
using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    public class ItemDCTimeLineLead : ItemDCTimeLine
    {
        public DateTime DataHora { get; set; }
        public DateTime DataHoraAlteracao { get; set; }
        public bool Excluido { get; set; }
        public string Hora { get; set; }
        public long IDLead { get; set; }
        public long IDUsuario { get; set; }
        public string Icone { get; set; }
        public string IdObjeto { get; set; }
        public long IdOrigem { get; set; }
        public string NomeUsuario { get; set; }
        public OpcoesItemDCTimeLine Opcoes { get; set; }
        public ItemDCTimeLine.TipoItemTimeLine Tipo { get; set; }
        public TipoOporacaoLeadTimeLineEnum? TipoOperacao { get; set; }
        public string Titulo { get; set; }
        public string ValorAnterior { get; set; }
        public string ValorAtual { get; set; }
    }

    /// <summary>
    /// How a timeline row is drawn: the colour behind its icon and whether it shows its edit and
    /// remove buttons.
    /// </summary>
    public class OpcoesItemDCTimeLine
    {
        public string bgIcone { get; set; }
        public bool mostraBotoes { get; set; }
    }
}
