namespace CRM.Entidades.container
{
    public class ContainerExportaLocalizacao
    {
        public long? IDPARCEIRO { get; set; }
        public string CPFCNPJ { get; set; }
        public string PROPRIEDADEDESCRICAO { get; set; }
        public string INSCRICAOESTADUAL { get; set; }
        public string CIDADEDESCRICAO { get; set; }
        public string CODIGOEXTERNO { get; set; }
        public string LATITUDE { get; set; }
        public string LONGITUDE { get; set; }
    }
}
