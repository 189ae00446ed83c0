using System;
using SQLite;

namespace com.pelnedex.crm.domain.maquina
{
    /// <summary>
    /// Machine (MAQUINA) with, when read through a partner, the partner link columns of PARCEIROMAQUINA.
    /// </summary>
    public class Maquina
    {
        [PrimaryKey, Column("IDMAQUINA")]
        public long idMaquina { get; set; }

        [Column("IDPRODUTO")]
        public long? idProduto { get; set; }

        [Column("PRODUTO")]
        public string produto { get; set; }

        [Column("GRUPO")]
        public string DescricaoGrupo { get; set; }

        [Column("ANO")]
        public decimal? ano { get; set; }

        [Column("CHASSI")]
        public string chassi { get; set; }

        [Column("POTENCIA")]
        public decimal? potencia { get; set; }

        [Column("HORIMETRO")]
        public decimal? horimetro { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("ICONE")]
        public string icone { get; set; }

        [Column("IDEMPRESACONCORRENTE")]
        public long? IdEmpresaConcorrente { get; set; }

        [Column("EMPRESACONCORRENTE")]
        public string empresaConcorrente { get; set; }

        [Column("ADQUIRIDODETERCEIRO")]
        public bool AdquiridoDeTerceiro { get; set; }

        [Column("PRESTASERVICOTERCEIRO")]
        public bool prestaServicoTerceiro { get; set; }

        [Column("DISPONIVELPARAVENDA")]
        public bool DisponivelParaVenda { get; set; }

        [Column("DESCRICAOOFERTA")]
        public string DescricaoOferta { get; set; }

        [Column("MAQUINASUPORTAMONITOR")]
        public bool MaquinaSuportaMonitor { get; set; }

        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long? idAplicacaoEquipamento { get; set; }

        [Column("APLICACAOEQUIPAMENTO")]
        public string aplicacaoEquipamento { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("LOCAL_DESCRICAO")]
        public string local_descricao { get; set; }

        [Column("IDPARCEIROMAQUINA")]
        public long? idParceiroMaquina { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("IDUSUARIOCADASTRO")]
        public long? idUsuarioCadastro { get; set; }

        [Column("DATAALTERACAO")]
        public DateTime? dataAlteracao { get; set; }

        [Column("IDUSUARIOALTERACAO")]
        public long? idUsuarioAlteracao { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool excluido { get; set; }
    }
}
