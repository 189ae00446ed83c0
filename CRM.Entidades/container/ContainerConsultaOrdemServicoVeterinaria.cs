using System;

namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinaria
    {
        public string NUMEROORDEMSERVICO { get; set; }
        public DateTime? DATAEMISSAO { get; set; }
        public string PRESTADORSERVICO { get; set; }
        public string CLIENTE { get; set; }
        public string CONDICAOPAGAMENTO { get; set; }
        public string PROPRIEDADE { get; set; }
        public string TELEFONE { get; set; }
        public string LOCAL { get; set; }
        public string CNPJ { get; set; }
        public string INSCMUNICIPAL { get; set; }
        public string MUNICIPIO { get; set; }
        public string CEP { get; set; }
        public decimal? TAXAJUROS { get; set; }
        public string FILIAL { get; set; }
        public decimal? VALORTOTALLIQUIDOPEDIDO { get; set; }
        public string ASSINATURAATENDIMENTO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long IDPVPEDIDO { get; set; }
        public long IDPVPMOEDA { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDUSUARIO { get; set; }
    }
}
