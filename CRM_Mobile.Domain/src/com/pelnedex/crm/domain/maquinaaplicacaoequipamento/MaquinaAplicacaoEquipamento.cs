using SQLite;

namespace com.pelnedex.crm.domain.maquinaaplicacaoequipamento
{
    /// <summary>
    /// This record links a machine to an equipment application. The key starts at -1 until an id is
    /// assigned.
    /// </summary>
    public class MaquinaAplicacaoEquipamento
    {
        [PrimaryKey]
        [Column("IDMAQUINAAPLICACAOEQUIPAMENTO")]
        public long idMaquinaAplicacaoEquipamento { get; set; } = -1;

        /// <summary>
        /// Código da máquina
        /// </summary>
        [Column("IDMAQUINA")]
        public long idMaquina { get; set; }

        /// <summary>
        /// Código da Aplicação do Equipamento
        /// </summary>
        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long idAplicacaoEquipamento { get; set; }

        /// <summary>
        /// Descrição do tipo de aplicação do equipamento
        /// </summary>
        [Column("DESCRICAOAPLICACAOEQUIPAMENTO")]
        public string descricaoAplicacaoEquipamento { get; set; }

        /// <summary>
        /// indica se a aplicacao é a principal
        /// </summary>
        [Column("PRINCIPAL")]
        public long Principal { get; set; }


        /// <summary>
        /// These state flags have no Column attribute, so SQLite-net stores them under the property
        /// names.
        /// </summary>
        public bool novo { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
        public bool transferido { get; set; }
    }
}
