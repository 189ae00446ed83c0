using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Container of the lookup enums of the older data stack. Captions are read from the
    /// KeyValueAttribute keyed "Descricao"; the Procedures members hold query text under the keys
    /// "Descricao", "FILTRO" and "CORPO_SP".
    /// </summary>
    public class DCEnums
    {
        /// <summary>
        /// Kinds of crop-service records; the caption names the record in the messages that block
        /// removing a record that others still point at.
        /// </summary>
        public enum Atendimento
        {
            [KeyValueAttribute("Descricao", "Vistoria")]
            Vistoria = 1,
            [KeyValueAttribute("Descricao", "Ocorrência")]
            Ocorrencia = 2,
            [KeyValueAttribute("Descricao", "Recomendação")]
            Recomendacao = 3,
            [KeyValueAttribute("Descricao", "Colheita")]
            Colheita = 4,
            [KeyValueAttribute("Descricao", "Insumo Aplicado")]
            InsumoAplicado = 5,
            [KeyValueAttribute("Descricao", "Plantio")]
            Plantio = 6,
            [KeyValueAttribute("Descricao", "Plano Cultivo")]
            planocultivo = 7,
            [KeyValueAttribute("Descricao", "Atendimento")]
            atendimento = 8,
            [KeyValueAttribute("Descricao", "Questionário")]
            Questionario = 9,
            [KeyValueAttribute("Descricao", "Planejamento de Plantio")]
            Plan_Plantio = 10,
            [KeyValueAttribute("Descricao", "Visita")]
            visita = 11,
            [KeyValueAttribute("Descricao", "Amostra de Solo")]
            amostrasolo = 12,
            [KeyValueAttribute("Descricao", "Óleo Diesel")]
            oleodiesel = 13,
            [KeyValueAttribute("Descricao", "Plano Técnico")]
            planotecnico = 14,
            [KeyValueAttribute("Descricao", "Folha")]
            folha = 15,
            [KeyValueAttribute("Descricao", "Matéria Orgânica")]
            materiaorganica = 16
        }

        /// <summary>
        /// Selects which agenda search runs.
        /// </summary>
        public enum TipoBuscaAgenda
        {
            AGENDA = 1,
            REALIZADO = 2,
            REALIZAR = 3,
            agendamentoProdutor = 4,
            do_dia = 5,
            servicoAgenda = 6
        }

        /// <summary>
        /// Which event an occurrence/inspection image belongs to.
        /// </summary>
        public enum TipoEventoOcorrenciaVistoria
        {
            OCORRENCIA_IDENTIFICADA = 0,
            VISTORIA = 1,
            divergencia = 2
        }

        /// <summary>
        /// Machine list filter: new, used, or both.
        /// </summary>
        public enum TipoMaquinaFiltro
        {
            NOVAS = 1,
            USADAS = 2,
            NOVAS_OU_USADAS = 3
        }
    }
}
