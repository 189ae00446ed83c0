using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOMAQUINARIOUSADO")]
    public class PVPedidoMaquinarioUsado : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOMAQUINARIOUSADO")]
        public long IDPVPedidoMaquinarioUsado { get; set; }
        [Column("MAQUINAENTIDADE")]
        public string MaquinaEntidade { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
