/*
 * Maps one herd group of a dairy inspection through sqlite-net Column attributes: breed, animal
 * category, optional product, animal counts and consumption figures. The primary key starts at -1
 * in a new object. potencial, potencialtotal and idtipoanimal have no Column attribute and hold
 * values in memory only. ToString shows the animal category description.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class RebanhoLeiteiro
    {
        /// <summary>
        /// A new object carries -1 until an id is set or read from a row, so -1 cannot be confused
        /// with a real id of 0.
        /// </summary>
        [PrimaryKey]
        [Column("IDREBANHOLEITEIRO")]
        public long IDRebanhoLeiteiro { get; set; } = -1;

        /// <summary>
        /// Links this herd group to its VistoriaRebanhoLeiteiro through that class's primary key.
        /// </summary>
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }

        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }

        [Column("DESCRICAO_TALHAO")]
        public string Descricao_Talhao { get; set; }

        [Column("IDRACA")]
        public long IDRaca { get; set; }

        [Column("DESCRICAO_RACA")]
        public string Descricao_Raca { get; set; }

        [Column("IDCATEGORIAANIMAL")]
        public long IDCategoriaAnimal { get; set; }

        [Column("DESCRICAO_CATEGORIAANIMAL")]
        public string Descricao_CategoriaAnimal { get; set; }

        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }

        [Column("DESCRICAO_PRODUTO")]
        public string Descricao_Produto { get; set; }

        [Column("CONSUMOSILAGEM")]
        public decimal? consumoSilagem { get; set; }

        /// <summary>
        /// Non-nullable ints, so a NULL column or unset value reads as 0 animals.
        /// </summary>
        [Column("NUMEROANIMAIS")]
        public int NumeroAnimais { get; set; }

        [Column("DATALEVANTAMENTO")]
        public DateTime? DataLevantamento { get; set; }

        [Column("CONSUMOBASE_RACA")]
        public decimal? ConsumoBase_Raca { get; set; }

        [Column("PLANTEL_ANIMAIS")]
        public int Plantel_Animais { get; set; }

        [Column("PLANTEL_LACTANTES")]
        public int Plantel_Lactantes { get; set; }

        /// <summary>
        /// Nullable bools, so three states are possible: true, false and not filled.
        /// </summary>
        [Column("CONTROLELEITEIRO")]
        public bool? controleLeiteiro { get; set; }

        [Column("CONTROLECONSUMONECESSIDADE")]
        public bool? controleConsumoNecessidade { get; set; }

        [Column("PERCENTUALCONSUMOUA")]
        public decimal? percentualConsumoUA { get; set; }
        /// <summary>
        /// potencial, potencialtotal and idtipoanimal start at 0 until some code assigns them.
        /// </summary>
        public decimal potencial { get; set; }
        public decimal potencialtotal { get; set; }
        public long idtipoanimal { get; set; }

        /// <summary>
        /// Returns null when Descricao_CategoriaAnimal was never filled.
        /// </summary>
        public override string ToString()
        {
            return Descricao_CategoriaAnimal;
        }
    }
}
