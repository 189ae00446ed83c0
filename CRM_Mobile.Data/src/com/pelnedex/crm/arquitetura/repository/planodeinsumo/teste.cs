/*
 * Holds one settable 64-bit integer in a plain class without behavior.
 */
namespace com.pelnedex.crm.arquitetura.repository.planodeinsumo
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Newtonsoft.Json;

    public class teste
    {
        /// <summary>
        /// Starts at zero until assigned.
        /// </summary>
        public long quant { get; set; }
    }

}
