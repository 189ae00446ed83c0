using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VIAGEM")]
    public class Viagem : SyncEntity
    {
        [Key] [Column("IDVIAGEM")]
        public long IDViagem { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATACHEGADA")]
        public DateTime? DataChegada { get; set; }
        [Column("DATASAIDA")]
        public DateTime? DataSaida { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DESTINO")]
        public string Destino { get; set; }
        [Column("EXPORTADA")]
        public string Exportada { get; set; }
        [Column("HORASAIDA")]
        public DateTime? HoraSaida { get; set; }
        [Column("HORACHEGADA")]
        public DateTime? Horachegada { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOVIAGEM")]
        public long? IDUsuarioViagem { get; set; }
        [Column("IDVEICULO")]
        public long? IDVeiculo { get; set; }
        [Column("IDTIPODEVIAGEM")]
        public long? Idtipodeviagem { get; set; }
        [Column("IDVIAGEMREQUISICAO")]
        public long? Idviagemrequisicao { get; set; }
        [Column("KMSAIDA")]
        public string KmSaida { get; set; }
        [Column("KMCHEGADA")]
        public string Kmchegada { get; set; }
        [Column("KMVIAGEM")]
        public string Kmviagem { get; set; }
        [Column("LATITUDECHEGADA")]
        public string Latitudechegada { get; set; }
        [Column("LATITUDESAIDA")]
        public string Latitudesaida { get; set; }
        [Column("LONGITUDECHEGADA")]
        public string Longitudechegada { get; set; }
        [Column("LONGITUDESAIDA")]
        public string Longitudesaida { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
        [Column("REQUISICAO")]
        public bool? Requisicao { get; set; }
        [Column("REQUISICAOCANCELADA")]
        public bool? Requisicaocancelada { get; set; }
        [Column("REQUISICAOFECHADA")]
        public bool? Requisicaofechada { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
