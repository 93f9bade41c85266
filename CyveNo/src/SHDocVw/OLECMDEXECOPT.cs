/*
 * Lists the execution options passed to IWebBrowser2.ExecWB, numbered 0 to 3 in declared order.
 */
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.OLECMDEXECOPT")]
    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DODEFAULT,
        OLECMDEXECOPT_PROMPTUSER,
        OLECMDEXECOPT_DONTPROMPTUSER,
        OLECMDEXECOPT_SHOWHELP
    }
}
