/* Stand-in for SerialKeyInfo, the commercial licence library that Activation's ActivationHelper calls (the same eight
 * functions are declared again in ActivationMain's copy). It cannot be had, so this stand-in REFUSES EVERY CALL: each
 * function returns 1 (non-zero = failure in the callers' convention, 0 = success) and writes nothing to its
 * buffers or out-parameters. No serial, hardware key, product, version, expiry date or user count is ever
 * reported as valid, so the licence check stays in force and the program does not get past activation. */
int generateHardwareKey(char *key) { return 1; }
int getTypeOfInstallation(const char *key, int *type) { return 1; }
int getExpiryDate(const char *key, char *date) { return 1; }
int isValidSerialKey(const char *serial) { return 1; }
int isValidHardwareKey(const char *serial, const char *hardware_key) { return 1; }
int getProductType(const char *key, int *type) { return 1; }
int getProductVersion(const char *key, int *version) { return 1; }
int getNumOfSimultaneousUsers(const char *key, int *count) { return 1; }
