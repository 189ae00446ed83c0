/*
 * Holds a bank reference: account, bank and agency as text, an optional agency id, and novo,
 * excluido and alterado flags without column attributes.
 */
using SQLite;

namespace com.pelnedex.crm.domain.referenciabancaria
{
    public class ReferenciaBancaria
    {
        [PrimaryKey]
        [Column("IDREFERENCIABANCARIA")]
        public long Idreferenciabancaria { get; set; }

        [Column("CONTA")]
        public string Conta { get; set; }

        [Column("IDAGENCIA")]
        public long? Idagencia { get; set; }

        [Column("BANCO")]
        public string Banco { get; set; }

        [Column("AGENCIA")]
        public string Agencia { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
