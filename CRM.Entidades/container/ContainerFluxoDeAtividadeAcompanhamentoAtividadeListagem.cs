using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
    {
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }
        public string Descricao { get; set; }
        public long? IDChave { get; set; }
        public DateTime? Datahora { get; set; }
        public string Situacao { get; set; }
        public long ID { get; set; }
        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        public long? IDPlantio { get; set; }
        public long? IDFluxoDeAtividadeEtapa { get; set; }
        public long IDUSUARIOCADASTRO { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
    }
}
