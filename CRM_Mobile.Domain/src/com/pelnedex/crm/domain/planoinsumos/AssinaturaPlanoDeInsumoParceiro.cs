/*
 * Maps a row that links a signature, stored as a byte array, and its timestamp to an
 * IDPlanoDeInsumoParceiro. No property is marked PrimaryKey, and the id starts at -1.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.planoinsumos
{
    public class AssinaturaPlanoDeInsumoParceiro
    {
        [Column("IDASSINATURAPLANODEINSUMOPARCEIRO")]
        public long IDAssinaturaPlanoDeInsumoParceiro { get; set; } = -1;

        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; }

        [Column("DATAHORAASSINATURA")]
        public DateTime DataHoraAssinatura { get; set; }

        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }

        

    }
}
