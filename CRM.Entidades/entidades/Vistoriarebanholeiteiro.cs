using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAREBANHOLEITEIRO")]
    public class Vistoriarebanholeiteiro : SyncEntity
    {
        [Key] [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriarebanholeiteiro { get; set; }
        [Column("DESCRICAO_TIPOANIMAL")]
        public string Descricao_TipoAnimal { get; set; }
        [Column("N_ANIMAIS")]
        public string N_Animais { get; set; }
        [Column("PESO_TOTAL")]
        public decimal Peso_Total { get; set; }
    }
}
