/*
 * Maps one SQLite row with a key, DESCRICAO and ATIVO columns, and implements IMultiSeletor so
 * multi-select code can read its Id and Checked state; ToString returns the description.
 */
using SQLite;


using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.domain.aplicacaoequipamento
{				   
    public class AplicacaoEquipamento  : IMultiSeletor
    {
        [PrimaryKeyAttribute]
        [ColumnAttribute("IDAPLICACAOEQUIPAMENTO")]
        public long Idaplicacaoequipamento { get; set; } = -1;

        [ColumnAttribute("DESCRICAO")]  
        public string Descricao { get; set; }

        [ColumnAttribute("ATIVO")]  
        public bool Ativo { get; set; }

        public bool Checked { get; set; }

        /// <summary>
        /// Id is a second name for the primary key, so setting either property changes both.
        /// </summary>
        public long Id
        {
            get
            {
                return Idaplicacaoequipamento;
            }
            set
            {
                Idaplicacaoequipamento = value;
            }
        }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
