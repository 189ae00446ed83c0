/*
 * Maps one diet record for a dairy herd through sqlite-net, with a companion ConsumoMes type that
 * holds one month's feed figures. A diet always carries a herd id and may also carry a
 * lactating-group id or a single animal id, each with its description stored beside it. Four
 * feeds, Silagem, Racao, Feno and PreSecado, each get a product id and description, a consumption
 * total, twelve monthly consumption columns and three nutrient columns. Stock amounts and dates at
 * the end carry no Column attribute. Descricao chooses which stored description to show, based on
 * which ids are set.
 */
using System;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class DietaRebanhoLeiteiro
    {        
        /// <summary>
        /// A new instance holds -1 here until the caller assigns a key.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.Column("IDDIETAREBANHOLEITEIRO")]
        public long IDDietaRebanhoLeiteiro { get; set; } = -1L;
        [SQLite.Column("DESCRICAO_REBANHOLEITEIRO")]
        public string Descricao_RebanhoLeiteiro { get; set; }
        /// <summary>
        /// Not nullable, unlike the lactating-group and animal ids below, so it always has a value,
        /// -1 if unset. Descricao falls back to this herd's description without checking this id.
        /// </summary>
        [SQLite.Column("IDREBANHOLEITEIRO")]
        public long IDRebanhoLeiteiro { get; set; } = -1L;
        /// <summary>
        /// A value here makes Descricao return Descricao_RebanhoLactantes, unless
        /// IDAnimalRebanhoLeiteiro is also set.
        /// </summary>
        [SQLite.Column("IDREBANHOLACTANTES")]
        public long? IDRebanhoLactantes { get; set; }
        [SQLite.Column("DESCRICAO_REBANHOLACTANTES")]
        public string Descricao_RebanhoLactantes { get; set; }
        [SQLite.Column("IDANIMALREBANHOLEITEIRO")]
        public long? IDAnimalRebanhoLeiteiro { get; set; }
        [SQLite.Column("DESCRICAO_ANIMALREBANHOLEITEIRO")]
        public string Descricao_AnimalRebanhoLeiteiro { get; set; }

        /// <summary>
        /// This read-only property picks a description by which nullable id has a value, not by
        /// whether the text is filled. Example: IDAnimalRebanhoLeiteiro null and IDRebanhoLactantes
        /// 5 returns Descricao_RebanhoLactantes, even if that text is null. With both ids null it
        /// returns Descricao_RebanhoLeiteiro.
        /// </summary>
        public string Descricao
        {
            get
            {
                // The animal id is checked first, so it wins over a lactating-group id when both
                // are set.
                if (this.IDAnimalRebanhoLeiteiro.HasValue)
                    return this.Descricao_AnimalRebanhoLeiteiro;
                else if (this.IDRebanhoLactantes.HasValue)
                    return this.Descricao_RebanhoLactantes;
                else
                    return this.Descricao_RebanhoLeiteiro;
            }
        }

        /// <summary>
        /// A non-nullable int, so an unset year reads as 0.
        /// </summary>
        [SQLite.Column("ANO")]
        public int Ano { get; set; }
        /// <summary>
        /// Each feed block starts with its product id and that product's description, both
        /// nullable, so a diet can omit a feed entirely.
        /// </summary>
        [SQLite.Column("IDPRODUTOSILAGEM")]
        public long? IDProdutoSilagem { get; set; }
        [SQLite.Column("DESCRICAO_PRODUTOSILAGEM")]
        public string Descricao_ProdutoSilagem { get; set; }
        /// <summary>
        /// The total for Silagem sits in its own column next to the twelve monthly values. Nothing
        /// in this class derives it from them or checks that they agree.
        /// </summary>
        [SQLite.Column("CONSUMOSILAGEM")]
        public decimal? ConsumoSilagem { get; set; }
        /// <summary>
        /// MES1 to MES12 hold one value per month. Each is nullable, so a month with no figure
        /// stays null rather than reading as zero.
        /// </summary>
        [SQLite.Column("CONSUMOSILAGEM_MES1")]
        public decimal? ConsumoSilagem_MES1 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES2")]
        public decimal? ConsumoSilagem_MES2 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES3")]
        public decimal? ConsumoSilagem_MES3 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES4")]
        public decimal? ConsumoSilagem_MES4 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES5")]
        public decimal? ConsumoSilagem_MES5 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES6")]
        public decimal? ConsumoSilagem_MES6 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES7")]
        public decimal? ConsumoSilagem_MES7 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES8")]
        public decimal? ConsumoSilagem_MES8 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES9")]
        public decimal? ConsumoSilagem_MES9 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES10")]
        public decimal? ConsumoSilagem_MES10 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES11")]
        public decimal? ConsumoSilagem_MES11 { get; set; }
        [SQLite.Column("CONSUMOSILAGEM_MES12")]
        public decimal? ConsumoSilagem_MES12 { get; set; }
        /// <summary>
        /// MateriaSeca, ProteinaBruta and NutDigTotais for the Silagem product. The same
        /// three-column set repeats after each feed's monthly values.
        /// </summary>
        [SQLite.Column("MATERIASECA_SILAGEM")]
        public decimal? MateriaSeca_Silagem { get; set; }
        [SQLite.Column("PROTEINABRUTA_SILAGEM")]
        public decimal? ProteinaBruta_Silagem { get; set; }
        [SQLite.Column("NUTDIGTOTAIS_SILAGEM")]
        public decimal? NutDigTotais_Silagem { get; set; }
        /// <summary>
        /// The Racao block repeats the Silagem layout exactly: product, total, MES1 to MES12, then
        /// three nutrient columns.
        /// </summary>
        [SQLite.Column("IDPRODUTORACAO")]
        public long? IDProdutoRacao { get; set; }
        [SQLite.Column("DESCRICAO_PRODUTORACAO")]
        public string Descricao_ProdutoRacao { get; set; }
        [SQLite.Column("CONSUMORACAO")]
        public decimal? ConsumoRacao { get; set; }
        /// <summary>
        /// Monthly Racao values follow the same nullable one-per-month rule as the Silagem months.
        /// </summary>
        [SQLite.Column("CONSUMORACAO_MES1")]
        public decimal? ConsumoRacao_MES1 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES2")]
        public decimal? ConsumoRacao_MES2 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES3")]
        public decimal? ConsumoRacao_MES3 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES4")]
        public decimal? ConsumoRacao_MES4 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES5")]
        public decimal? ConsumoRacao_MES5 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES6")]
        public decimal? ConsumoRacao_MES6 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES7")]
        public decimal? ConsumoRacao_MES7 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES8")]
        public decimal? ConsumoRacao_MES8 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES9")]
        public decimal? ConsumoRacao_MES9 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES10")]
        public decimal? ConsumoRacao_MES10 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES11")]
        public decimal? ConsumoRacao_MES11 { get; set; }
        [SQLite.Column("CONSUMORACAO_MES12")]
        public decimal? ConsumoRacao_MES12 { get; set; }
        /// <summary>
        /// These are Racao nutrient figures, kept apart from the Silagem ones so each feed carries
        /// its own.
        /// </summary>
        [SQLite.Column("MATERIASECA_RACAO")]
        public decimal? MateriaSeca_Racao { get; set; }
        [SQLite.Column("PROTEINABRUTA_RACAO")]
        public decimal? ProteinaBruta_Racao { get; set; }
        [SQLite.Column("NUTDIGTOTAIS_RACAO")]
        public decimal? NutDigTotais_Racao { get; set; }
        /// <summary>
        /// The Feno block follows the same layout as Silagem and Racao.
        /// </summary>
        [SQLite.Column("IDPRODUTOFENO")]
        public long? IDProdutoFeno { get; set; }
        [SQLite.Column("DESCRICAO_PRODUTOFENO")]
        public string Descricao_ProdutoFeno { get; set; }
        [SQLite.Column("CONSUMOFENO")]
        public decimal? ConsumoFeno { get; set; }
        [SQLite.Column("CONSUMOFENO_MES1")]
        public decimal? ConsumoFeno_MES1 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES2")]
        public decimal? ConsumoFeno_MES2 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES3")]
        public decimal? ConsumoFeno_MES3 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES4")]
        public decimal? ConsumoFeno_MES4 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES5")]
        public decimal? ConsumoFeno_MES5 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES6")]
        public decimal? ConsumoFeno_MES6 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES7")]
        public decimal? ConsumoFeno_MES7 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES8")]
        public decimal? ConsumoFeno_MES8 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES9")]
        public decimal? ConsumoFeno_MES9 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES10")]
        public decimal? ConsumoFeno_MES10 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES11")]
        public decimal? ConsumoFeno_MES11 { get; set; }
        [SQLite.Column("CONSUMOFENO_MES12")]
        public decimal? ConsumoFeno_MES12 { get; set; }
        /// <summary>
        /// These are Feno nutrient figures in the shared three-column order.
        /// </summary>
        [SQLite.Column("MATERIASECA_FENO")]
        public decimal? MateriaSeca_Feno { get; set; }
        [SQLite.Column("PROTEINABRUTA_FENO")]
        public decimal? ProteinaBruta_Feno { get; set; }
        [SQLite.Column("NUTDIGTOTAIS_FENO")]
        public decimal? NutDigTotais_Feno { get; set; }
        /// <summary>
        /// The PreSecado block is the fourth and last feed, with the same layout as the other
        /// three.
        /// </summary>
        [SQLite.Column("IDPRODUTOPRESECADO")]
        public long? IDProdutoPreSecado { get; set; }
        [SQLite.Column("DESCRICAO_PRODUTOPRESECADO")]
        public string Descricao_ProdutoPreSecado { get; set; }
        [SQLite.Column("CONSUMOPRESECADO")]
        public decimal? ConsumoPreSecado { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES1")]
        public decimal? ConsumoPreSecado_MES1 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES2")]
        public decimal? ConsumoPreSecado_MES2 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES3")]
        public decimal? ConsumoPreSecado_MES3 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES4")]
        public decimal? ConsumoPreSecado_MES4 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES5")]
        public decimal? ConsumoPreSecado_MES5 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES6")]
        public decimal? ConsumoPreSecado_MES6 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES7")]
        public decimal? ConsumoPreSecado_MES7 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES8")]
        public decimal? ConsumoPreSecado_MES8 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES9")]
        public decimal? ConsumoPreSecado_MES9 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES10")]
        public decimal? ConsumoPreSecado_MES10 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES11")]
        public decimal? ConsumoPreSecado_MES11 { get; set; }
        [SQLite.Column("CONSUMOPRESECADO_MES12")]
        public decimal? ConsumoPreSecado_MES12 { get; set; }
        /// <summary>
        /// These are PreSecado nutrient figures in the shared three-column order.
        /// </summary>
        [SQLite.Column("MATERIASECA_PRESECADO")]
        public decimal? MateriaSeca_PreSecado { get; set; }
        [SQLite.Column("PROTEINABRUTA_PRESECADO")]
        public decimal? ProteinaBruta_PreSecado { get; set; }
        [SQLite.Column("NUTDIGTOTAIS_PRESECADO")]
        public decimal? NutDigTotais_PreSecado { get; set; }
        /// <summary>
        /// Non-nullable, so an instance that never had it set holds DateTime.MinValue.
        /// </summary>
        [SQLite.Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
        /// <summary>
        /// Animal counts for the lactating group and the whole herd, kept as nullable decimals
        /// rather than integers.
        /// </summary>
        [SQLite.Column("PLANTEL_LACTANTES")]
        public decimal? Plantel_Lactantes { get; set; }
        [SQLite.Column("NUMEROANIMAIS_REBANHOLEITEIRO")]
        public decimal? NumeroAnimais_RebanhoLeiteiro { get; set; }
        /// <summary>
        /// A non-nullable id that defaults to 0, unlike the -1 default of this class's own key and
        /// herd id.
        /// </summary>
        [SQLite.Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        /// <summary>
        /// These stock amounts carry no Column attribute, unlike every field above.
        /// EstoqueSilagemFuturo is a second Silagem stock next to the current one.
        /// </summary>
        public decimal? EstoqueSilagem { get; set; }
        public decimal? EstoqueSilagemFuturo { get; set; }
        public decimal? EstoqueFeno { get; set; }
        public decimal? EstoqueRacao { get; set; }
        public decimal? EstoquePreSecado { get; set; }
        /// <summary>
        /// Each stock amount has a matching nullable date. The one for EstoqueSilagemFuturo is
        /// named DataEstoqueFuturoSilagem, with the words in a different order.
        /// </summary>
        public DateTime? DataEstoqueSilagem { get; set; }
        public DateTime? DataEstoqueFeno { get; set; }
        public DateTime? DataEstoqueRacao { get; set; }
        public DateTime? DataEstoquePreSecado { get; set; }
        public DateTime? DataEstoqueFuturoSilagem { get; set; }
    }

    /// <summary>
    /// Holds one month's consumption for the same four feeds as the monthly columns of
    /// DietaRebanhoLeiteiro, with no SQLite attributes. Each value is nullable, so a feed with no
    /// figure that month stays null.
    /// </summary>
    public class ConsumoMes
    {
        public string mes_descricao { get; set; }
        /// <summary>
        /// The month is held as a decimal rather than an int, next to its text label in
        /// mes_descricao.
        /// </summary>
        public decimal mes { get; set; }
        public decimal? consumoSilagem { get; set; }
        public decimal? consumoRacao { get; set; }
        public decimal? consumoFeno { get; set; }
        public decimal? consumoPreSecado { get; set; }
    }
}
