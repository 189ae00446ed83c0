using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class EstatisticaPelnedexPorUsuario
    {
        public string MES { get; set; }
        public string ANO { get; set; }
        public long? IDUSUARIO { get; set; }
        public string WEB { get; set; }
        public string MOVEL { get; set; }
        public decimal? QTDE_VEICULO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string CONTA { get; set; }
        public bool? ATIVO { get; set; }
        public long IDHIST { get; set; }
        public string EMPRESA { get; set; }
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public string ATIVO_ATUAL { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public decimal? QTDE_VEICULO_ATUAL { get; set; }
        public decimal? QTDE_PARCEIRO_ATUAL { get; set; }
        public decimal? QTDE_ATENDIMENTOS { get; set; }
        public decimal? QTDE_PED { get; set; }
        public string SINCRONIZACOES { get; set; }
        public string ACESSOS { get; set; }
        public string PERFIL_WEB_HISTORICO { get; set; }
        public string PERFIL_MOVEL_HISTORICO { get; set; }
        public string PERFIL_WEB_ATUAL { get; set; }
        public string PERFIL_MOVEL_ATUAL { get; set; }
    }
}
