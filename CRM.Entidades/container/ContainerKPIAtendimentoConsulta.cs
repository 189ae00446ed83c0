using System;

namespace CRM.Entidades.container
{
    public class ContainerKPIAtendimentoConsulta
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public string CLIENTE { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string NOME { get; set; }
        public decimal? CLIENTENAOCLIENTE { get; set; }
        public long IDATIVIDADE { get; set; }
        public string TIPO_ATIVIDADE { get; set; }
        public DateTime? DATA_REALIZADA { get; set; }
        public long ID_USUARIO_EVENTO { get; set; }
        public long? IDATENDIMENTO { get; set; }
    }
}
