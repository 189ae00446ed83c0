namespace CRM.Entidades
{
    /// <summary>
    /// An entry of a selector's sub-list (spinner): its key and the text shown for it. The
    /// selector reads the key back as the list position to scroll to.
    /// </summary>
    public class Item : Java.Lang.Object
    {
        public string Chave { get; set; }
        public string Descricao { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
