/*
 * State for one sync entry: a description, an image URI and flags for error, cancellation,
 * processing, completion and restart display; ToString returns descricao.
 */
namespace com.pelnedex.crm.domain.item
{
    public class ItemSinc
    {
        public string descricao { get; set; }
        public string imageUri { get; set; }
        public bool erro { get; set; }
        public bool cancelado { get; set; }
        public bool processando { get; set; }
        public bool finalizado { get; set; }
        public bool exibirSeReiniciaSinc { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
