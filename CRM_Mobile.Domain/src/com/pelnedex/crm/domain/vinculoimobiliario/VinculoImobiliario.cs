using System;
using SQLite;

namespace com.pelnedex.crm.domain.vinculoimobiliario
{
    /// <summary>
    /// Tie of a partner to a property (ownership, lease), with the areas and structures declared for it.
    /// </summary>
    public class VinculoImobiliario
    {
        [PrimaryKey, Column("IDVINCULOIMOBILIARIO")]
        public long idVinculoImobiliario { get; set; }

        [Column("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("NOMEPARCEIRO")]
        public string nomeParceiro { get; set; }

        [Column("IDLOCAL")]
        public long idLocal { get; set; }

        [Column("LOCAL_DESCRICAO")]
        public string local_descricao { get; set; }

        [Column("LOCAL_ENDERECO")]
        public string local_endereco { get; set; }

        [Column("LOCAL_IDCIDADE")]
        public long? local_idCidade { get; set; }

        [Column("IDPOSSE")]
        public long? idPosse { get; set; }

        [Column("POSSE_DATAVENDA")]
        public DateTime? posse_dataVenda { get; set; }

        [Column("IDARRENDAMENTO")]
        public long? idArrendamento { get; set; }

        [Column("ARRENDAMENTO_DATATERMINO")]
        public DateTime? arrendamento_dataTermino { get; set; }

        [Column("AREA")]
        public decimal? area { get; set; }

        [Column("AREACULTIVAVEL")]
        public decimal? areaCultivavel { get; set; }

        [Column("AREAPASTAGEM")]
        public decimal? areaPastagem { get; set; }

        [Column("AREARESERVA")]
        public decimal? areaReserva { get; set; }

        [Column("AREAIRRIGADA")]
        public decimal? areaIrrigada { get; set; }

        [Column("AREADAP")]
        public decimal? areaDap { get; set; }

        [Column("CAPACIDADESILO")]
        public decimal? capacidadeSilo { get; set; }

        [Column("NUMEROTANQUES")]
        public decimal? numeroTanques { get; set; }

        [Column("CAPACIDADETANQUES")]
        public decimal? capacidadeTanques { get; set; }

        [Column("TANQUEPROPRIO")]
        public bool? tanqueProprio { get; set; }

        [Column("TANQUEBOMBEADO")]
        public bool? tanqueBombeado { get; set; }

        [Column("FORNECEDORCOMBUSTIVEL")]
        public string fornecedorCombustivel { get; set; }

        [Column("DATACADASTROCROQUI")]
        public DateTime? dataCadastroCroqui { get; set; }

        [Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

        /// <summary>
        /// The property's description, as the pickers name it.
        /// </summary>
        [Ignore]
        public string Descricao { get { return propriedade_descricao; } set { propriedade_descricao = value; } }

        [Column("PROPRIEDADE_AREATOTAL")]
        public decimal? propriedade_areaTotal { get; set; }

        [Column("PROPRIEDADE_DISTANCIAFILIAL")]
        public decimal? propriedade_distanciaFilial { get; set; }

        [Column("PROPRIEDADE_IDCIDADE")]
        public long? propriedade_idCidade { get; set; }

        [Column("PROPRIEDADE_IDUNIDADEFEDERATIVA")]
        public long? propriedade_idUnidadeFederativa { get; set; }
        public override string ToString() => Descricao;
    }
}
