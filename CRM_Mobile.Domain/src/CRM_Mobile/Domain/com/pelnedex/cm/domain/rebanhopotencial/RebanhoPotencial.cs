/*
 * Maps one herd-potential survey row for a property to SQLite. The related talhao, animal
 * category, breed, animal type and technology level are flattened into id and description pairs,
 * so a single query can fill the object. Two ids start at -1: IDPropriedadeRebanhoPotencial, which
 * is the primary key, and IDRebanhoPotencial. Counts, potentials and milk production are all
 * decimals.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial
{
    public class RebanhoPotencial
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDPROPRIEDADEREBANHOPOTENCIAL")]
        public long IDPropriedadeRebanhoPotencial { get; set; } = -1;

        [SQLite.Column("IDREBANHOPOTENCIAL")]
        public long IDRebanhoPotencial { get; set; } = -1;

        [SQLite.Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }

        [SQLite.Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [SQLite.Column("IDVINCULOIMOBILIARIO")]
        public long IDVinculoImobiliario { get; set; }

        [SQLite.Column("DESCRICAO_PROPRIEDADE")]
        public string Descricao_Propriedade { get; set; }

        /// <summary>
        /// DataCadastro and DataLevantamento are non-nullable, so an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        [SQLite.Column("DATAHORACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [SQLite.Column("DATALEVANTAMENTO")]
        public DateTime DataLevantamento { get; set; }

        /// <summary>
        /// The property is named AreaLocacao but the column is AREADEALOCACAO, so raw queries must
        /// use the column name.
        /// </summary>
        [SQLite.Column("AREADEALOCACAO")]
        public decimal AreaLocacao { get; set; }

        [SQLite.Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }

        [SQLite.Column("DESCRICAO_TALHAOFISICO")]
        public string Descricao_TalhaoFisico { get; set; }

        [SQLite.Column("IDCATEGORIAANIMAL")]
        public long? IDCategoriaAnimal { get; set; }

        [SQLite.Column("DESCRICAO_CATEGORIAANIMAL")]
        public string Descricao_CategoriaAnimal { get; set; }

        [SQLite.Column("IDRACA")]
        public long? IDRaca { get; set; }

        [SQLite.Column("DESCRICAO_RACA")]
        public string Descricao_Raca { get; set; }

        [SQLite.Column("IDTIPOANIMAL")]
        public long? IDTipoAnimal { get; set; }

        [SQLite.Column("DESCRICAO_TIPOANIMAL")]
        public string Descricao_TipoAnimal { get; set; }

        [SQLite.Column("NUMERODEANIMAIS")]
        public decimal NumeroAnimais { get; set; }

        [SQLite.Column("POTENCIAL")]
        public decimal Potencial { get; set; }

        [SQLite.Column("POTENCIALTOTAL")]
        public decimal PotencialTotal { get; set; }

        [SQLite.Column("IDNIVELTECNOLOGICO")]
        public long? IDNivelTecnologico { get; set; }

        /// <summary>
        /// Typed decimal?, so it holds a number rather than a description string.
        /// </summary>
        [SQLite.Column("NIVELTECNOLOGICO_DESCRICAO")]
        public decimal? NivelTecnologico_Descricao { get; set; }

        /// <summary>
        /// Decimal here, while RebanhoLeiteiroPotencial keeps a column of the same name as long.
        /// </summary>
        [SQLite.Column("UTILIZAINSEMINACAOARTIFICIAL")]
        public decimal UtilizaInseminacaoArtificial { get; set; }

        [SQLite.Column("PRODUCAODELITROS")]
        public decimal ProducaoLitros { get; set; }

        [SQLite.Column("MEDIAPRODUCAOLITROS")]
        public decimal MediaProducaoLitros { get; set; }

        /// <summary>
        /// Returns Descricao_Propriedade, so lists show the property's description.
        /// </summary>
        public override string ToString()
        {
            return Descricao_Propriedade;
        }
    }
}
