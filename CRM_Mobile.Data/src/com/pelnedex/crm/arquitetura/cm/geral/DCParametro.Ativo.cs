namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public static partial class DCParametro
    {
        /// <summary>
        /// True when the branch's parameter is set to "1"; a parameter the branch does not have is
        /// off.
        /// </summary>
        public static bool IsParametroAtivo(string pParamName)
        {
            try
            {
                return "1".Equals(getParameterValue(pParamName, null, false));
            }
            catch
            {
                return false;
            }
        }
    }
}
