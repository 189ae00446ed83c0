using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore
{
    /// <summary>
    /// Pairs an Id with the text shown to the user; callers keep the Id, and a null Descricao makes
    /// ToString return null.
    /// </summary>
    public class SeletorClass
    {
        /// <summary>
        /// Id do item.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Descrição que aparece para o usuário em um possível Spinner.
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// The competitor picked, for the yes/no competitor fields (Id 1 yes, 0 no).
        /// </summary>
        public long? Idconcorrente { get; set; }

        /// <summary>
        /// The name of the competitor picked.
        /// </summary>
        public string Descricaoconcorrente { get; set; }

        /// <summary>
        /// Sobrescrevendo para que tenha a Descrição em um possível Spinner.
        /// </summary>
        public override string ToString()
        {
            return this.Descricao;
        }
    }
}
