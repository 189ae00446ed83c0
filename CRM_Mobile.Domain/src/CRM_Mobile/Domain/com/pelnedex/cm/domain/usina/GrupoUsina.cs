/*
 * Maps one row tying a property to a GrupoUsina. It holds area, supplier, moagem and production
 * figures, all nullable, so an absent value reads as null rather than zero.
 * IdPropriedadeGrupoUsina starts at -1 even though its type allows null.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.usina
{
    public class GrupoUsina
    {
        [SQLite.Column("IDPROPRIEDADE")]
        public long? Idpropriedade { get; set; }

        [SQLite.Column("IDGRUPOUSINA")]
        public long? IdGrupoUsina { get; set; }

        [SQLite.Column("AREATOTAL")]
        public decimal? Areatotal { get; set; }

        [SQLite.Column("AREAUSINA")]
        public decimal? AreaUsina { get; set; }

        [SQLite.Column("AREAFORNECEDORESCANA")]
        public decimal? AreaFornecedoresCana { get; set; }

        [SQLite.Column("NUMEROFORNECEDORESCANA")]
        public decimal? NumeroFornecedoresCana { get; set; }

        [SQLite.Column("MOAGEMANUAL")]
        public decimal? MoagemAnual { get; set; }

        /// <summary>
        /// ProducaoEtanol, ProducaoAcucar and GeracaoEnergia are bool? switches, each followed by
        /// nullable decimal quantities. Nothing here ties a quantity to its switch.
        /// </summary>
        [SQLite.Column("PRODUCAOETANOL")]
        public bool? ProducaoEtanol { get; set; }

        [SQLite.Column("PRODUCAOETANOLANIDRO")]
        public decimal? ProducaoEtanolAnidro { get; set; }

        [SQLite.Column("PRODUCAOETANOLHIDRATADO")]
        public decimal? ProducaoEtanolHidratado { get; set; }

        [SQLite.Column("PRODUCAOACUCAR")]
        public bool? ProducaoAcucar { get; set; }

        [SQLite.Column("PRODUCAOACUCARTON")]
        public decimal? ProducaoAcucarTon { get; set; }

        [SQLite.Column("GERACAOENERGIA")]
        public bool? GeracaoEnergia { get; set; }

        [SQLite.Column("GERACAOENERGIAKWS")]
        public decimal? GeracaoEnergiaKws { get; set; }

        [SQLite.Column("DATAHORACADASTRO")]
        public DateTime? DatahoraCadastro { get; set; }

        [SQLite.Column("IDUSUARIO")]
        public long? IdUsuario { get; set; }

        [SQLite.Column("USINA")]
        public string Usina { get; set; }

        /// <summary>
        /// The column name is in mixed case, and SQLite matches column names without regard to
        /// case.
        /// </summary>
        [SQLite.Column("IDPROPRIEDADEGrupoUsina")]
        public long? IdPropriedadeGrupoUsina { get; set; } = -1;
    }
}
