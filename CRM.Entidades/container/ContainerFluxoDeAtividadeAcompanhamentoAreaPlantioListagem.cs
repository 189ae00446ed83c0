using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
    {
        public int? IDPlantio { get; set; }
        public string Descricao { get; set; }
        public string AreaPlantio { get; set; }
        public string Cultivar { get; set; }
        public DateTime? Datahora { get; set; }
        public string Situacao { get; set; }
        public int? IDChave { get; set; }
        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        public long? IDTalhao { get; set; }
        public int ID { get; set; }
    }
}
