/*
 * Maps one RebanhoLactantes row through sqlite-net, linked to its herd by IDRebanhoLeiteiro. It
 * holds decimal NumeroAnimais, DiasLactacao and LitrosLeiteDia, and its key defaults to -1.
 */
using System;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class RebanhoLactantes
    {        
        [SQLite.Column("DIASLACTACAO")]
        public decimal DiasLactacao { get; set; }
        [SQLite.PrimaryKey]
        [SQLite.Column("IDREBANHOLACTANTES")]
        public long IDRebanhoLactantes { get; set; } = -1L;
        [SQLite.Column("IDREBANHOLEITEIRO")]
        public long IDRebanhoLeiteiro { get; set; }
        [SQLite.Column("LITROSLEITEDIA")]
        public decimal LitrosLeiteDia { get; set; }
        [SQLite.Column("NUMEROANIMAIS")]
        public decimal NumeroAnimais { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        [SQLite.Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
