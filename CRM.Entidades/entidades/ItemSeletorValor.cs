namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A picker entry of an entity's coded field: the code (Chave) and the text shown (Valor).
    /// </summary>
    public class ItemSeletorValor
    {
        public ItemSeletorValor(object chave, object valor)
        {
            Chave = chave;
            Valor = valor;
        }

        public object Chave { get; set; }

        public object Valor { get; set; }

        public override string ToString()
        {
            return Valor?.ToString();
        }
    }
}
