using System;

namespace CRM.Entidades.container.ConflitoCadastroCRM
{
    public class ContainerListagemConflitoCadastroCRM
    {
        public long? IDPARCEIRO { get; set; }
        public string CPFCNPJ { get; set; }
        public string PARCEIRODESCRICAOCOMCODIGO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public long IDUSUARIOCADASTRO { get; set; }
        public string USUARIOCADASTRODESCRICAO { get; set; }
        public string TIPOPESSOAENUM { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public string RN { get; set; }
        public string CONFLITO { get; set; }
        public string PARCEIROPADRAOCONFLITO { get; set; }
    }
}
