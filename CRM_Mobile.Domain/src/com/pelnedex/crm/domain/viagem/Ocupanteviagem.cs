using SQLite;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.domain.viagem
{
    /// <summary>
    /// User travelling on a trip, to share its expenses; Checked marks the ones chosen.
    /// </summary>
    public class Ocupanteviagem : IMultiSeletor
    {
        [Column("IDUSUARIO")]
        public long Id { get; set; }

        [Column("LOGIN")]
        public string Login { get; set; }

        [Column("USUARIO")]
        public string Usuario { get; set; }

        [Column("CHECKED")]
        public bool Checked { get; set; }

        [Ignore]
        public int Qtd_AreaNegocio { get; set; }

        public override string ToString()
        {
            return Usuario;
        }
    }
}
