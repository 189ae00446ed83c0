using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECO")]
    public class PVTabelaPreco : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECO")]
        public long IDPVTabelaPreco { get; set; }
        [Column("DATAFINAL")]
        public DateTime DataFinal { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [Column("DATAINICIAL")]
        public DateTime DataInicial { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASPREV")]
        public double DiasPrev { get; set; }
        [Column("DISPONIVEL")]
        public int Disponivel { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("MULTIMOEDA")]
        public int MultiMoeda { get; set; }
        [Column("PVMOEDAENTIDADE")]
        public string PVMoedaEntidade { get; set; }
        [Column("TIPODESCONTOPADRAO")]
        public decimal TipoDescontoPadrao { get; set; }
        [Column("TIPODESCONTOPADRAOCOMERCIAL")]
        public bool TipoDescontoPadraoComercial { get; set; }
        [Column("TIPODESCONTOPADRAOCOMERCIALOFERTA")]
        public bool TipoDescontoPadraoComercialOferta { get; set; }
        [Column("TIPODESCONTOPADRAOINCONDICIONAL")]
        public bool TipoDescontoPadraoIncondicional { get; set; }
    }
}
