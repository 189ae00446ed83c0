/*
 * Maps one crop-monitoring entry: registration date, rainfall and minimum and maximum temperature,
 * all nullable, plus the user id and new/changed/deleted flags.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.acompanhamentosafra
{
    public class AcompanhamentoSafra
    {
        [PrimaryKey]
        [Column("IDACOMPANHAMENTOSAFRA")]
        public long idAcompanhamentoSafra { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("QUANTIDADECHUVA")]
        public decimal? quantidaDeChuva { get; set; }

        [Column("TEMPERATURAMIN")]
        public decimal? temperaturaMinima { get; set; }

        [Column("TEMPERATURAMAX")]
        public decimal? temperaturaMaxima { get; set; }

        [Column("IDUSUARIO")]
        public long? idUsuario { get; set; }

        /// <summary>
        /// The three flags carry no Column attribute, so they map to columns named after the
        /// properties.
        /// </summary>
        public bool alterado { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
    }
}
