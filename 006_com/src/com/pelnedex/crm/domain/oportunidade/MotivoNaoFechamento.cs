using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Reason an opportunity was not closed; Parent and Position place it in the picker.
    /// </summary>
    public class MotivoNaoFechamento
    {
        [Column("IDOPORTUNIDADE_MOTIVO")]
        public long? IDOportunidade_Motivo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("PESO")]
        public string Peso { get; set; }

        [Column("COMUNICA_CRIADOR")]
        public bool Comunica_Criador { get; set; }

        [Column("COMUNICA_SUPERIOR")]
        public bool Comunica_Superior { get; set; }

        [Column("COMUNICA_TODOS_SUPERIORES")]
        public bool Comunica_Todos_Superiores { get; set; }

        [Ignore]
        public object Parent { get; set; }

        [Ignore]
        public int Position { get; set; }
    }
}
