/*
 * Maps one animal of a dairy herd to a sqlite-net row, linked to its herd by IDRebanhoLeiteiro. A
 * new instance starts with -1 as its primary key, and the birth date may be null.
 */
using System;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class AnimalRebanhoLeiteiro
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDANIMALREBANHOLEITEIRO")]
        public long IDAnimalRebanhoLeiteiro { get; set; } = -1L;
        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }
        [SQLite.Column("IDREBANHOLEITEIRO")]
        public long IDRebanhoLeiteiro { get; set; }
        [SQLite.Column("DATANASCIMENTO")]
        public DateTime? DataNascimento { get; set; }
        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
