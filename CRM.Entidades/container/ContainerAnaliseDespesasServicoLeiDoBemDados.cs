using System;

namespace CRM.Entidades.container
{
    public class ContainerAnaliseDespesasServicoLeiDoBemDados
    {
        public long? IDDESPESA { get; set; }
        public string DESCRICAODESPESA { get; set; }
        public long IDDESPESAVIAGEM { get; set; }
        public string DESCRICAOFORNECEDOR { get; set; }
        public decimal? QUANTIDADEDESPESA { get; set; }
        public decimal? VALOR { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public DateTime? DATADESPESA { get; set; }
        public string PROFISSIONAL { get; set; }
        public string PROFISSIONALNOME { get; set; }
        public string NUMERODOC { get; set; }
        public decimal PERCENTUAL { get; set; }
        public decimal? VALORLEIDOBEM { get; set; }
        public DateTime? DATAATENDIMENTO { get; set; }
        public string DESCRICAOSERVICO { get; set; }
        public decimal? VALORTOTALLEIDOBEM { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public string REGIONAL { get; set; }
        public string NOMEUSUARIO { get; set; }
        public string PRODUTOR { get; set; }
        public string CIDADEPRODUTOR { get; set; }
        public string VISITAFAZENDA { get; set; }
        public DateTime? DATAVISITA { get; set; }
        public string CHECKIN { get; set; }
        public string OBJETIVOVISITA { get; set; }
        public string ATIVIDADERELACIONADA { get; set; }
        public string HORAS { get; set; }
        public decimal? KMTOTAL { get; set; }
        public long? IDSERVICOATENDIMENTO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDUSUARIO { get; set; }
        public long IDDESPESALEIDOBEM { get; set; }
        public string IMAGEMANEXO { get; set; }
    }
}
