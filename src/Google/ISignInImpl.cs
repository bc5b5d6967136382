namespace Google {
  /// <summary>
  ///  An interface representing an asynchronous result.
  /// </summary>
  internal interface ISignInImpl {
    // There are three modes of authentication to which the user must be familiar:
    //
    // 1) Silent - If the user has already given consent to all requested scopes, the authentication tokens and user id may be acquired without showing UI. A user must choose to offer consent once to the requested scopes to sign-in silently.
    // 2) Interactive - If the user has not given consent to any of the requested scopes, or if an account needs to be selected an intent will be fired to show the auth UI.
    //      Note: A developer may call SignIn() when GOOGLE_SIGN_IN_STATUS_CODE_SIGN_IN_REQUIRED is returned by SignInSilently() to initiate interactive mode.
    // 3) Unauthenticated - The user may not need to sign-in yet. Some games have optional sign-in to enable faster time to play or for content that does not require authentication.

    /// <summary>
    ///  Attempts to Sign the user in. If this operation fails with a status of
    ///  `GoogleSignInStatusCode.SIGN_IN_REQUIRED` {link #signIn(Activity,
    ///  int)} can be used after apps activity has been provided one time if
    ///  the startActivityForResult callback for your request code returns
    ///  `Activity.RESULT_OK`. Further calls to `signIn` won't launch the
    ///  application UI until a future silent sign-in returns
    ///  `GOOGLE_SIGN_IN_STATUS_CODE_SIGN_IN_REQUIRED` again.
    ///
    ///  Returns a user token and email address for the authenticated user.
    /// </summary>
    /// <returns>
    ///  The sign in.
    /// </returns>
    Future<GoogleSignInUser> SignIn();

    /// <summary>
    ///  Asynchronously attempts to Sign the user in.
    /// </summary>
    /// <returns>
    ///  The sign in silently.
    ///  Returns a user token and email address for the authenticated user.
    ///  If this operation fails with a status of
    ///  `GOOGLE_SIGN_IN_STATUS_CODE_SIGN_IN_REQUIRED`, {@link #signIn(Activity,
    ///  int)} can be used after your apps activity has been provided one time
    ///  if the startActivityForResult callback for your request code returns
    ///  `Activity.RESULT_OK`. Future calls to `signIn` won't launch the
    ///  application UI until a future silent sign-in returns
    ///  `GOOGLE_SIGN_IN_STATUS_CODE_SIGN_IN_REQUIRED` again.
    /// </returns>
    Future<GoogleSignInUser> SignInSilently();

    /// <summary>
    ///  Enables logging of authentication flows to android.util.Log. This is
    ///  intended for debugging authentication issues. By default all 'V', 'I',
    ///  'W', and 'E' level messages are logged for the 'gms' log tag. Start your
    ///  device with the following command
    ///  <br />
    ///  `adb shell setprop log.tag.gms VERBOSE`
    ///  <br />
    ///  to enable logging for development environments. <p>This method logs a
    ///  warning if called in a production environment.</p>
    /// </summary>
    void EnableDebugLogging(bool flag);

    /// <summary>
    ///  Signs the current account user out.
    /// </summary>
    void SignOut();

    /// <summary>
    ///  Revokes access for the account user who has setup with
    ///  GoogleSignInConfiguration. This call is made asynchronously and success is
    ///  not provided.
    /// </summary>
    void Disconnect();
  }
}
