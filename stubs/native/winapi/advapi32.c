/* Stand-in for advapi32.dll (Windows) under Mono on Linux, built as libadvapi32.so.
 * Only the functions the program declares (Activation's Authorizer, Windows logon check):
 *   RevertToSelf    nothing is impersonated, so there is nothing to revert: success
 *   LogonUserA      no Windows accounts here: the logon is refused, no token
 *   DuplicateToken  no token to duplicate: failure */
int RevertToSelf(void) { return 1; }
int LogonUserA(const char *user, const char *domain, const char *password, int type, int provider, void **token)
{
    if (token) *token = 0;
    return 0;
}
int DuplicateToken(void *token, int level, void **new_token) { return 0; }
