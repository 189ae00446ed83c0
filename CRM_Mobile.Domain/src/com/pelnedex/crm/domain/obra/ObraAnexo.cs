/*
 * Maps an attachment row tied to a work site by idObra, storing the file content as a byte array.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.obra
{
    public class ObraAnexo
    {
        [Column("IDOBRAANEXO")]
        public long idObraAnexo { get; set; } = -1;
        [Column("IDOBRA")]
        public long idObra { get; set; }
        [Column("ANEXO")]
        public byte[] anexo { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        /// <summary>
        /// Typed as a byte array, like anexo, and carries no Column attribute.
        /// </summary>
        public Byte[] pathAnexo { get; set; }
    }
}
