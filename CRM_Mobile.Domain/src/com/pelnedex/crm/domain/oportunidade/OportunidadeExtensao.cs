namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Value of an extension field of an opportunity, keyed by the field's nomenclature id.
    /// </summary>
    public class OportunidadeExtensao
    {
        public long idNomenclaturaExtensao { get; set; }

        public string NomeExtensao { get; set; }
    }

    /// <summary>
    /// Value of a custom field of an opportunity, keyed by the field's alias.
    /// </summary>
    public class OportunidadeCampoCustomizavel
    {
        public string AliasField { get; set; }

        public string Valor { get; set; }
    }
}
