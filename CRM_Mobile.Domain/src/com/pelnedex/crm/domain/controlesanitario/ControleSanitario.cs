/*
 * Mapped sanitary control definition with a code, a description, a vaccine validity and flags. It
 * may be linked through IDControleSanitarioFilial, IDControleSanitarioVI and IDVinculoImobiliario.
 * ToString shows Descricao.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.controlesanitario
{
    public class ControleSanitario
    {
        [PrimaryKey, Column("IDCONTROLESANITARIO")]
        public long IDControleSanitario { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// An int; this class states no unit for it.
        /// </summary>
        [Column("VALIDADEDAVACINA")]
        public int ValidadeDaVacina { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        /// <summary>
        /// Obrigatorio and Pendente are independent flags; nothing here checks one against the
        /// other.
        /// </summary>
        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }
        [Column("PENDENTE")]
        public bool Pendente { get; set; }
        /// <summary>
        /// These three links are nullable, so a definition may have none of them.
        /// VinculoImobiliario_Descricao is stored text and is not derived from the id.
        /// </summary>
        [Column("IDCONTROLESANITARIOFILIAL")]
        public long? IDControleSanitarioFilial { get; set; }
        [Column("IDCONTROLESANITARIOVI")]
        public long? IDControleSanitarioVI { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("VINCULOIMOBILIARIO_DESCRICAO")]
        public string VinculoImobiliario_Descricao { get; set; }
        public override string ToString()
        {
            return Descricao;
        }
    }
}
