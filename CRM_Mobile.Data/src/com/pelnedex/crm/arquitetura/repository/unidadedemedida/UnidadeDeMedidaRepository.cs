/*
 * Looks up units of measure by id and finds the conversion factor between two units given by their
 * abbreviations, through a lazily created single instance.
 */
namespace com.pelnedex.crm.arquitetura.repository.unidadedemedida
{
using com.pelnedex.crm.domain.unidadedemedida;
    using com.pelnedex.crm.domain.conversaounidademedida;
    using System.Linq;

    public class UnidadeDeMedidaRepository : Repository
    {

        private static UnidadeDeMedidaRepository _Instance;
        public static UnidadeDeMedidaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UnidadeDeMedidaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns null when no row has that id.
        /// </summary>
        public UnidadeDeMedida Get(long idUnidadeDeMedida)
        {
            return Select<UnidadeDeMedida>("SELECT * FROM UNIDADEDEMEDIDA WHERE IDUNIDADEDEMEDIDA = ?", new object[] { idUnidadeDeMedida }).FirstOrDefault();
        }


        /// <summary>
        /// A null id yields a new, unsaved unit carrying only siglaPadrao, without querying the
        /// database. Otherwise it returns the stored unit, or null when that id is absent.
        /// </summary>
        public UnidadeDeMedida findUnidadeDeMedida(long? idUnidadeDeMedida, string siglaPadrao)
        {
            return idUnidadeDeMedida == null
                ? new UnidadeDeMedida { sigla = siglaPadrao }
                : Select<UnidadeDeMedida>(@"SELECT * FROM UNIDADEDEMEDIDA WHERE IDUNIDADEDEMEDIDA = ?", new object[] { idUnidadeDeMedida }).FirstOrDefault();
        }

        /// <summary>
        /// Matches both units by SIGLA and reads only the origin-to-destination direction, so a row
        /// stored for the reverse pair is not used. When several rows match, the first one returned
        /// is used.
        /// </summary>
        public decimal? FindFatorConveraoEntreUnidades(string unidadeOrigem, string unidadeDestino, bool retorna_1_SeNaoEncontrar = false)
        {
            var fatoresConversao =  from s in Select<ConversaoUnidadeMedida>(@"
                                            SELECT FATORCONVERSAO
                                              FROM CONVERSAOUNIDADEDEMEDIDA CV
                                             INNER JOIN UNIDADEDEMEDIDA UNO ON UNO.IDUNIDADEDEMEDIDA = CV.IDUNIDADEDEMEDIDAORIGEM
                                             INNER JOIN UNIDADEDEMEDIDA UND ON UND.IDUNIDADEDEMEDIDA = CV.IDUNIDADEDEMEDIDADESTINO
                                             WHERE UNO.SIGLA = ?
                                               AND UND.SIGLA = ?", new object[] { unidadeOrigem, unidadeDestino })
                                    select s.FatorConversao;

            decimal? retorno = fatoresConversao.FirstOrDefault();

            // With the flag set, a missing factor becomes 1, which leaves a quantity unchanged
            // when multiplied by it. Without the flag, the null is returned as is.
            if (retorno == null && retorna_1_SeNaoEncontrar == true) retorno = 1;

            return retorno;

        }

    }
}
