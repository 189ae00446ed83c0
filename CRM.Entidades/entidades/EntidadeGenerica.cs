using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ENTIDADEGENERICA")]
    public class EntidadeGenerica : SyncEntity
    {
        [Key] [Column("IDENTIDADEGENERICA")]
        public long IDEntidadeGenerica { get; set; }
        [Column("CHAVE")]
        public int Chave { get; set; }
        [Column("CHAVEINT")]
        public int ChaveInt { get; set; }
        [Column("CHAVELONG")]
        public long ChaveLong { get; set; }
        [Column("CHAVESTRING")]
        public string ChaveString { get; set; }
        [Column("ID")]
        public long ID { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("VALOR")]
        public string Valor { get; set; }
        [Column("VALORID")]
        public decimal ValorID { get; set; }
        [Column("VALORINT")]
        public decimal ValorInt { get; set; }
        [Column("VALORLONG")]
        public decimal ValorLong { get; set; }
        [Column("VALORSTRING")]
        public string ValorString { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
    }
}
