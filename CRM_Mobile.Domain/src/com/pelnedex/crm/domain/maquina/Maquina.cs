using System;
using SQLite;
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.domain.maquinahorimetro;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;
using com.pelnedex.crm.domain.aplicacaoequipamento;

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

        /// <summary>
        /// Hour-meter reading as text and the owner's name, as the machines-for-sale list shows
        /// them (filled by the queries that bring them).
        /// </summary>
        [Column("HORIMETROMAQUINA")]
        public string HorimetroMaquina { get; set; }

        [Column("NOMEPARCEIRO")]
        public string NomeParceiro { get; set; }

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
            /// <summary>
        /// The link is in force today: started (or no start) and not ended (or no end).
        /// </summary>
        [Ignore]
        public bool Vigente
        {
            get
            {
                DateTime hoje = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date;
                return (DataInicioVigencia == null || DataInicioVigencia.Value.Date <= hoje)
                    && (DataFimVigencia == null || DataFimVigencia.Value.Date >= hoje);
            }
        }

        /// <summary>
        /// The partner-machine link id under the name the partner rule reads.
        /// </summary>
        [Ignore]
        public long IDParceiroMaquina { get { return idParceiroMaquina.GetValueOrDefault(); } set { idParceiroMaquina = value; } }

        // The machine's children kept in memory while the partner is edited, saved with it.
        [Ignore]
        public List<MaquinaImagem> listImagensMaquina { get; set; }

        [Ignore]
        public List<MaquinaHorimetro> listMaquinaHorimetro { get; set; }

        [Ignore]
        public List<MaquinaAplicacaoEquipamento> listMaquinaAplicacaoEquipamento { get; set; }

        [Ignore]
        public List<AplicacaoEquipamento> listAplicacaoEquipamento { get; set; }
    }
}
