namespace CRM.Entidades.enums
{
    public static class DCOportunidade
    {
        /// <summary>
        /// ID an opportunity carries while it is being created and not yet saved.
        /// </summary>
        public const long OPORTUNIDADE_INCLUSAO = 0;
    }
}
