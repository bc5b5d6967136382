/*
 * Backend of a future, exposing a pending flag, a sign-in status code and a result.
 */
namespace Google {
  internal interface FutureAPIImpl<T> {
    bool Pending { get; }

    GoogleSignInStatusCode Status { get; }

    T Result { get; }
  }
}
