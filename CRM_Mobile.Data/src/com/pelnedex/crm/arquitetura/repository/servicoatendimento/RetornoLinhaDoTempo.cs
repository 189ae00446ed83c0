namespace com.pelnedex.crm.arquitetura.repository.servicoatendimento
{
	/// <summary>
	/// Essa classe representa o retorno de operação da linha do tempo
	/// </summary>
    public class RetornoLinhaDoTempo
    {
        /// <summary>
        /// Identifier returned by the timeline operation; zero until it is set.
        /// </summary>
        public long IDLeadLinhaDoTempo { get; set; }

        public RetornoLinhaDoTempo() 
        {

        }
    }
}
