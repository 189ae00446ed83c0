namespace CRM.Entidades.entidades
{
    public class EntidadeGenerica
    {
        public long Chave { get; set; }
        public int ChaveInt { get; set; }
        public long ChaveLong { get; set; }
        public string ChaveString { get; set; }
        public long ID { get; set; }
        public string Nome { get; set; }
        public string Valor { get; set; }
        public long ValorID { get; set; }
        public int ValorInt { get; set; }
        public long ValorLong { get; set; }
        public string ValorString { get; set; }
        public string descricao { get; set; }
        public override string ToString() => ValorString ?? Valor ?? Nome ?? descricao;
    }
}
