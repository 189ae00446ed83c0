using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDOSEMAFORO")]
    public class ConfiguradorGeralDePedidoSemaforo : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDOSEMAFORO")]
        public long IDConfiguradorGeralDePedidoSemaforo { get; set; }
        [Column("COR")]
        public string Cor { get; set; }
        [Column("FAIXAFIM")]
        public decimal FaixaFim { get; set; }
        [Column("FAIXAINICIO")]
        public decimal FaixaInicio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("MARGEMNEGATIVA")]
        public string MargemNegativa { get; set; }
    }
}
