namespace com.pelnedex.crm.arquitetura.regras.local
{
    /// <summary>
    /// Which rule gave the regions a new site can take (RegiaoDAO.GetRegioesAsync's second value):
    /// the city's regions, the user's regions tied to no city (one must be picked and the site is
    /// linked to it), or none (the site is linked to the user).
    /// </summary>
    public enum RegraConsultaRegiaoLocal
    {
        Cidade = 1,
        Obrigatorio = 2,
        Nenhuma = 3
    }
}
