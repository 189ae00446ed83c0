using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoInformacoesAprovacao
    {
        public PedidoVendaBloqueioAprovacaoSituacao SituacaoEtapaAprovacao { get; set; }
        public DateTime DataHoraEtapaAprovacao { get; set; }
        public string Justificativa { get; set; }
        public string DadosCorrecao { get; set; }
        public string UsuarioPapelProcesso { get; set; }
        public string DescricaoPapel { get; set; }
        public List<Usuario> ListUsuariosPapel { get; set; }
        public long IDPVPedidoBloqueioEtapa { get; set; }
        public long IDPVPEDIDO { get; set; }
        public long? IDREGRAETAPA { get; set; }
        public string COMOAPROVAETAPA { get; set; }
        public long? IDUSUARIO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public int? SITUACAO { get; set; }
        public long IDPVPEDIDOBLOQUEIOETAPAMOTIVO { get; set; }
        public long IDPVPEDIDOBLOQUEIOETAPAAPROVACAO { get; set; }
        public long IDUSUARIOETAPAAPROVACAO { get; set; }
        public string USUARIOETAPAAPROVACAO { get; set; }
        public string MOTIVO { get; set; }
        public long? IDPAPELPROCESSO { get; set; }
        public string DESCRICAOETAPA { get; set; }
        public string SITUACAOPEDIDO { get; set; }
        public long IDUSUARIOPAPELPROCESSO { get; set; }
        public long? IDFILIAL { get; set; }
        public string MOTIVOPEDIDO { get; set; }
    }
}
