using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERARecomendacao
    {
        public List<ContainerSOLMERAProdutosRecomendacao> ListaProdutosRecomendacao { get; set; }
        public int IDAtendimento { get; set; }
        public string Parceiro { get; set; }
        public string Contato { get; set; }
        public string Usuario { get; set; }
        public DateTime? DataInicio { get; set; }
        public string TipoDeAtendimento { get; set; }
        public string Propriedade { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string? Talhao { get; set; }
        public decimal? AreaTalhao { get; set; }
        public string Variedade { get; set; }
        public string Safra { get; set; }
    }
}
