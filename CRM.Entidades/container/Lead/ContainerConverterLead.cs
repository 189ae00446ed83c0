using CRM.Entidades.entidades;

namespace CRM.Entidades.container.Lead
{
    public class ContainerConverterLead
    {
        public string Nome { get; set; }
        public string Email { get; set; }
        public string HomePage { get; set; }
        public string Facebook { get; set; }
        public string Instagram { get; set; }
        public string Linkedin { get; set; }
        public int TipoPessoa { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public Cidade CidadeEntidade { get; set; }
        public string CEP { get; set; }
        public static long IDUltimoLeadSalvo { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public int TipoConverter { get; set; }
        public long? IDCidade { get; set; }
        public long? IDUsuario { get; set; }
        public Usuario UsuarioEntidade { get; set; }
        public long? IDRegiao { get; set; }
        public Regiao RegiaoEntidade { get; set; }
    }
}
