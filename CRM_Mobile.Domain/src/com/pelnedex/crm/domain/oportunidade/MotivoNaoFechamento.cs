using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Reason an opportunity was not closed; Parent and Position place it in the picker.
    /// </summary>
    public class MotivoNaoFechamento
    {
        [Column("IDOPORTUNIDADE_MOTIVO")]
        public long IDOportunidade_Motivo { get; set; }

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

        /// <summary>
        /// The names the opportunity screens read these fields by.
        /// </summary>
        [Ignore]
        public string NomeMotivoNaoFechamento { get { return Descricao; } set { Descricao = value; } }

        [Ignore]
        public bool ComunicaCriador { get { return Comunica_Criador; } set { Comunica_Criador = value; } }

        [Ignore]
        public bool ComunicaSuperior { get { return Comunica_Superior; } set { Comunica_Superior = value; } }

        [Ignore]
        public bool ComunicaTodosSuperiores { get { return Comunica_Todos_Superiores; } set { Comunica_Todos_Superiores = value; } }

        [Ignore]
        public object Parent { get; set; }

        [Ignore]
        public int Position { get; set; }
        public override string ToString() => NomeMotivoNaoFechamento;
    }
}
