/* Stand-in for wininet.dll (Windows) under Mono on Linux, built as libwininet.so.
 * Only the function the program declares (Oblevex's HelpSearch):
 *   InternetGetConnectedState  no connection is known: FALSE, no flags */
int InternetGetConnectedState(unsigned *flags, unsigned reserved)
{
    if (flags) *flags = 0;
    return 0;
}
