using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAvaliacaoAplicada
    {
        public List<ContainerBuscaAvaliacaoAplicada> ListEtapa { get; set; }
        public AvaliacaoMaquinaSituacao? Situacao { get; set; }
        public string Codigo { get; set; }
        public string DescricaoEtapa { get; set; }
        public string DescricaoParceiro { get; set; }
        public string DescricaoSolicitante { get; set; }
        public string DescricaoSituacao { get; set; }
        public string DescricaoMaquina { get; set; }
        public DateTime? DataAvaliacao { get; set; }
        public AvaliacaoMaquinaEtapa Etapa { get; set; }
        public long? IDAVALIACAOMAQUINAAPLICADA { get; set; }
        public long IDCONFIGURADORAVALIACAO { get; set; }
        public string DESCRICAOCONFIGURADOR { get; set; }
        public long? IDSITUACAO { get; set; }
        public DateTime DATAHORAULTIMAALTERACAO { get; set; }
        public DateTime? DATAULTIMAAVALIACAO { get; set; }
        public string AVALIACAORECENTE { get; set; }
    }
}
