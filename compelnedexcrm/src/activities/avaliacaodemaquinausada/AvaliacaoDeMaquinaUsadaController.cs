/*
 * Holds, in one static property, the used-machine evaluation that the evaluation screens read and
 * act on.
 */
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    public class AvaliacaoDeMaquinaUsadaController
    {
        public AvaliacaoDeMaquinaUsadaController() { }
        public static AvaliacaoMaquinaAplicada avaliacaoMaquinaAplicada { get; set; } = new AvaliacaoMaquinaAplicada();
    }
}
