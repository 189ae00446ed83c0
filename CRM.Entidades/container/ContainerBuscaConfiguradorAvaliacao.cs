using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorAvaliacao
    {
        public long IDCONFIGURADORAVALIACAO { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public int? DIASVALIDADEVIGENCIA { get; set; }
        public bool? ATIVO { get; set; }
        public long IDUSUARIOCADASTRO { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
    }
}
