using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPropostaCreditoInformacoesAprovacao
    {
        public long? IDPROPOSTACREDITOBLOQUEIOETAPA { get; set; }
        public long IDPROPOSTACREDITO { get; set; }
        public long? IDREGRAETAPA { get; set; }
        public string COMOAPROVAETAPA { get; set; }
        public long? IDUSUARIO { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
        public int? SITUACAO { get; set; }
        public long IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO { get; set; }
        public long IDPROPOSTACREDITOBLOQUEIOETAPAAPROVACAO { get; set; }
        public long IDUSUARIOETAPAAPROVACAO { get; set; }
        public string USUARIOETAPAAPROVACAO { get; set; }
        public DateTime? DATAHORAETAPAAPROVACAO { get; set; }
        public string SITUACAOETAPAAPROVACAO { get; set; }
        public string JUSTIFICATIVA { get; set; }
        public string DADOSCORRECAO { get; set; }
        public string DESCRICAOPAPEL { get; set; }
        public long? IDPAPELPROCESSO { get; set; }
        public string DESCRICAOETAPA { get; set; }
        public string SITUACAOPROPOSTACREDITO { get; set; }
        public long IDUSUARIOPAPELPROCESSO { get; set; }
        public string USUARIOPAPELPROCESSO { get; set; }
        public string MOTIVOPROPOSTA { get; set; }
    }
}
